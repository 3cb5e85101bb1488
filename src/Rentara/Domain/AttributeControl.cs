/*
 * Links an attribute id and label to an ASP.NET web control and reads or writes the attribute's
 * value through one named property of that control. Value finds that property by reflection on the
 * control's runtime type, using the name in ValueProperty. Control and ValueProperty must both be
 * set before Value is used. Any exception while reading or writing is caught and ignored.
 */
using System;
using System.Web.UI.WebControls;
using System.Reflection;

namespace Rentara.Domain
{
	[Serializable]
	public class AttributeControl
	{
        private int m_attributeId;

        public int AttributeId
        {
            get { return m_attributeId; }
            set { m_attributeId = value; }
        }
		
		private string m_attributeLabel;

		public string AttributeLabel
		{
			get { return m_attributeLabel;  }
			set { m_attributeLabel = value; }
		}

		/// <summary>
		/// Looked up by exact name on the control's runtime type each time Value is read or
		/// written.
		/// </summary>
		private string m_valueProperty;
		
		public string ValueProperty
		{
			get { return m_valueProperty;  }
			set { m_valueProperty = value; }
		}
		
		private WebControl m_control;

		public WebControl Control
		{
			get { return m_control;  }
			set { m_control = value; }
		}
	

        /// <summary>
        /// Attribute value - retreies it from the control.
        /// </summary>
		public object Value
		{
			get
            {
                // Stays null when Control is null, the property is missing or its getter throws,
                // because the empty catch hides all three.
                object val = null;
                try
                {
                    PropertyInfo pInfo = m_control.GetType().GetProperty(m_valueProperty);
                    val = pInfo.GetValue(m_control, null);
                }
                catch
                {
                }
                return val;
            }
            set
            { 
                try
                {
                    PropertyInfo pInfo = m_control.GetType().GetProperty(m_valueProperty);
                    // Data-bound controls get DataBind after the write so that the new property
                    // value shows up in their bound output.
                    if (m_control is DataBoundControl)
                    {
                        try
                        {
                            // Convert.ChangeType turns the incoming value into the property's
                            // type, for example an int 3 into the string "3" for a string
                            // property.
                            pInfo.SetValue(m_control, Convert.ChangeType(value, pInfo.PropertyType), null);
                            m_control.DataBind();
                        }
                        catch
                        {
                            // If conversion or assignment fails, the control's current value is
                            // read back, written again and rebound, so the control keeps what it
                            // had.
                            pInfo.SetValue(m_control, this.Value, null);
                            m_control.DataBind();
                        }
                    }
                    else
                        pInfo.SetValue(m_control, Convert.ChangeType(value, pInfo.PropertyType), null);
                }
                catch
                {
                }
            }
		}

	}
}
