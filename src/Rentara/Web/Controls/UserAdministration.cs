/*
 * Renders a form for one user record as an ASP.NET composite control and writes the edited values
 * back through the user and attribute repositories. CreateChildControls, which DataBind also
 * reruns, first loads the user named by the UserId view-state value into m_user. It then emits one
 * label/value row per field, as table rows or as divs, plus an optional save button. On postback
 * the button runs SaveUser, which finds the text boxes by their fixed IDs, copies their text into
 * the same m_user, raises BeforeSaveUser so a handler can cancel, and saves. Settings live in
 * ViewState and survive postbacks, while m_user is a plain field that is rebuilt whenever the
 * child controls are created.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace Rentara.Web.Controls
{
    /// <summary>
    /// Carries the user about to be saved to BeforeSaveUser handlers; a handler sets CancelSave to
    /// true to stop SaveUser from writing the user and its attribute values.
    /// </summary>
    public class SaveUserEventArgs : EventArgs
    {
        private Rentara.Domain.NBUser m_user;
        /// <summary>
        /// This is the same instance SaveUser goes on to save, so any change a handler makes to it
        /// is saved as well.
        /// </summary>
        public Rentara.Domain.NBUser User { get { return m_user; } }

        private bool m_cancelSave;
        public bool CancelSave
        {
            get { return m_cancelSave; }
            set { m_cancelSave = value; }
        }

        public SaveUserEventArgs(Rentara.Domain.NBUser user)
        {
            m_user = user;
            // Starts false, so the save goes ahead unless a handler sets it.
            m_cancelSave = false;
        }
    }

    [ToolboxData("<{0}:UserAdministration runat=server></{0}:UserAdministration>")]
    [System.ComponentModel.DefaultProperty("UserId")]
    public class UserAdministration : CompositeControl
    {
        public delegate void SaveUserDelegate(object sender, SaveUserEventArgs e);

        /// <summary>
        /// Raised by SaveUser after the posted values are copied into the user and before the
        /// repository save, and only inside the branch that handles edited user info.
        /// </summary>
        public event SaveUserDelegate BeforeSaveUser;

        /// <summary>
        /// The user shown and edited; LoadUserInfoAndAttributes sets it during CreateChildControls
        /// and SaveUser fills it from the posted text boxes. It is not kept in ViewState.
        /// </summary>
        private Rentara.Domain.NBUser m_user;

        #region public properties

        /// <summary>
        /// Fixed IDs for the value text boxes; SaveUser finds the boxes by these same fields, so
        /// changing one here keeps rendering and saving in step.
        /// </summary>
        private string m_displayNameId = "tbxDisplayName";
        private string m_firstNameId = "tbxFirstName";
        private string m_lastNameId = "tbxLastName";
        private string m_loginNameId = "tbxLoginName";
        private string m_passwordId = "tbxPassword";
        private string m_emailId = "tbxEmail";
        /// <summary>
        /// Attribute boxes get this prefix plus the attribute Id, e.g. attribute 7 gives
        /// "tbxAttr7".
        /// </summary>
        private string m_attrValueIdPrefix = "tbxAttr";

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue("")]
        public string UserId
        {
            get
            {
                // Stored as a string; an unset value reads as empty, which ConvertUserIdToInt
                // turns into -1, the new-user form.
                string s = (string)ViewState["UserId"];
                if (s != null)
                    return s;
                else
                    return string.Empty;
            }
            set
            {
                ViewState["UserId"] = value;
            }
        }

        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue(true)]
        public bool EditInfoMode
        {
            get
            {
                // When nothing is stored, unboxing the null ViewState entry throws and the catch
                // returns the default true; the other bool properties using try/catch below work
                // the same way.
                try
                {
                    return (bool)ViewState["EditInfoMode"];
                }
                catch
                {
                    return true;
                }
            }
            set { ViewState["EditInfoMode"] = value; }
        }

        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Localizable(true)]
        public bool EditAttributesMode
        {
            get
            {
                try
                {
                    return (bool)ViewState["EditAttributesMode"];
                }
                catch
                {
                    return true;
                }
            }
            set { ViewState["EditAttributesMode"] = value; }
        }

        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue("")]
        public string BetweenCode
        {
            get
            {
                // Raw markup placed between each label and its value; it is added as a
                // LiteralControl, so it is written without encoding.
                string s = (string)ViewState["BetweenCode"];
                if (s != null)
                    return s;
                else
                    return string.Empty;
            }
            set
            {
                ViewState["BetweenCode"] = value;
            }
        }
        /// <summary>
        /// Name of the first name field
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue("First Name")]
        public string NameForFirstName
        {
            get
            {
                // Each NameFor… caption falls back to its English default while nothing is stored
                // in ViewState.
                string s = (string)ViewState["NameForFirstName"];
                if (s != null)
                    return s;
                else
                    return "First Name";
            }
            set
            {
                ViewState["NameForFirstName"] = value;
            }
        }

        /// <summary>
        /// Name of the last name field
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue("Last Name")]
        public string NameForLastName
        {
            get
            {
                string s = (string)ViewState["NameForLastName"];
                if (s != null)
                    return s;
                else
                    return "Last Name";
            }
            set
            {
                ViewState["NameForLastName"] = value;
            }
        }

        /// <summary>
        /// Name of the Display name field
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue("Display Name")]
        public string NameForDisplayName
        {
            get
            {
                string s = (string)ViewState["NameForDisplayName"];
                if (s != null)
                    return s;
                else
                    return "Display Name";
            }
            set
            {
                ViewState["NameForDisplayName"] = value;
            }
        }

        /// <summary>
        /// Name of the loginname name field
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue("Login Name")]
        public string NameForLoginName
        {
            get
            {
                string s = (string)ViewState["NameForLoginName"];
                if (s != null)
                    return s;
                else
                    return "Login Name";
            }
            set
            {
                ViewState["NameForLoginName"] = value;
            }
        }

        /// <summary>
        /// Name of the password field
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue("Password")]
        public string NameForPassword
        {
            get
            {
                string s = (string)ViewState["NameForPassword"];
                if (s != null)
                    return s;
                else
                    return "Password";
            }
            set
            {
                ViewState["NameForPassword"] = value;
            }
        }

        /// <summary>
        /// Name of the email field
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue("Email")]
        public string NameForEmail
        {
            get
            {
                string s = (string)ViewState["NameForEmail"];
                if (s != null)
                    return s;
                else
                    return "Email";
            }
            set
            {
                ViewState["NameForEmail"] = value;
            }
        }

       /// <summary>
       /// Name of the save button 
       /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue("Save")]
        public string NameForSaveButton
        {
            get
            {
                string s = (string)ViewState["NameForSaveButton"];
                if (s != null)
                    return s;
                else
                    return "Save";
            }
            set
            {
                ViewState["NameForSaveButton"] = value;
            }
        }

        /// <summary>
        /// CssClass for the "Name" controls
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue("")]
        public string NameCssClass
        {
            get
            {
                // Unset falls back to the control's own CssClass, so setting only CssClass styles
                // labels and values alike.
                string s = (string)ViewState["NameCssClass"];
                if (s != null)
                    return s;
                else
                    return this.CssClass;
            }
            set
            {
                ViewState["NameCssClass"] = value;
            }
        }

        /// <summary>
        /// CssClass for the "Value" controls
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue("")]
        public string ValueCssClass
        {
            get
            {
                // Same fallback as NameCssClass, applied to the text boxes and read-only value
                // labels.
                string s = (string)ViewState["ValueCssClass"];
                if (s != null)
                    return s;
                else
                    return this.CssClass;
            }
            set
            {
                ViewState["ValueCssClass"] = value;
            }
        }

        /// <summary>
        /// if set, this value is used for the number of columns of every text box
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        public int? InputColumns
        {
            get
            {
                // Null while never set; CreateNameValueControls then leaves each text box's
                // Columns untouched.
                return (int?)ViewState["InputColumns"];
            }
            set
            {
                ViewState["InputColumns"] = value;
            }
        }

        /// <summary>
        /// show password field or not (not for edit info mode, but for managing)
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue(true)]
        public bool ShowPasswordField
        {
            get
            {
                try
                {
                    // Affects only the user-info part; when false the password row is not rendered
                    // and SaveUser passes false for using the password.
                    return (bool)ViewState["ShowPasswordField"];
                }
                catch
                {
                    return true;
                }
            }
            set
            {
                ViewState["ShowPasswordField"] = value;
            }
        }

        /// <summary>
        /// Show claar password (only when ShowPasswordField is true)
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue(true)]
        public bool ShowClearPassword
        {
            get
            {
                try
                {
                    // When false the password box uses password mode and the read-only view shows
                    // a mask; SaveUser then treats an empty box as no password entered.
                    return (bool)ViewState["ShowClearPassword"];
                }
                catch
                {
                    return true;
                }
            }
            set
            {
                ViewState["ShowClearPassword"] = value;
            }
        }

        /// <summary>
        /// Show save button or not
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue(true)]
        public bool ShowSaveButton
        {
            get
            {
                try
                {
                    return (bool)ViewState["ShowSaveButton"];
                }
                catch
                {
                    return true;
                }
            }
            set
            {
                ViewState["ShowSaveButton"] = value;
            }
        }

        /// <summary>
        /// show user info or not (first name, last name...)
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue(true)]
        public bool ShowUserInfo
        {
            get
            {
                try
                {
                    return (bool)ViewState["ShowUserInfo"];
                }
                catch
                {
                    return true;
                }
            }
            set
            {
                ViewState["ShowUserInfo"] = value;
            }
        }

        /// <summary>
        /// show user attributes or not
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue(true)]
        public bool ShowUserAttributes
        {
            get
            {
                try
                {
                    return (bool)ViewState["ShowUserAttributes"];
                }
                catch
                {
                    return true;
                }
            }
            set
            {
                ViewState["ShowUserAttributes"] = value;
            }
        }

        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue(true)]
        public bool UseLayoutTable
        {
            get
            {
                try
                {
                    // True wraps the form in a table with one tr/td pair per row; false wraps each
                    // row in a single div.
                    return (bool)ViewState["UseLayoutTable"];
                }
                catch
                {
                    return true;
                }
                
            }
            set
            {
                ViewState["UseLayoutTable"] = value;
            }
        }

        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue(false)]
        public bool AutoFillDisplayName
        {
            get
            {
                try
                {
                    // Adds client script that fills an empty display-name box from first and last
                    // name on focus; has no effect while AutoSetDisplayName is true, since that
                    // case renders no display-name box.
                    return (bool)ViewState["AutoFillDisplayName"];
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                ViewState["AutoFillDisplayName"] = value;
            }
        }

        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue(false)]
        public bool AutoSetDisplayName
        {
            get
            {
                // Uses a null check instead of try/catch, with the same result: false while unset.
                // When true, no display-name box is rendered and SaveUser builds the name itself.
                object o = ViewState["AutoSetDisplayName"];
                if (o == null) return false;
                return (bool)o;
            }
            set { ViewState["AutoSetDisplayName"] = value; }
        }

        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Localizable(true)]
        [System.ComponentModel.DefaultValue(false)]
        public bool ThrowOnNonUniqueLoginName
        {
            get
            {
                // When true, SaveUser skips the user save and throws LoginNameIsNotUniqueException
                // if another user id already owns the posted login name.
                object o = ViewState["ThrowOnNonUniqueLoginName"];
                if (o == null) return false;
                return (bool)o;
            }
            set { ViewState["ThrowOnNonUniqueLoginName"] = value; }
        }
        #endregion

        #region overridden functions of CompositeControl

        /// <summary>
        /// Create the control
        /// </summary>
        protected override void CreateChildControls()
        {
            // Clearing first lets repeated calls from DataBind or RemoveUser rebuild the tree
            // instead of appending a second copy.
            this.Controls.Clear();

            // Must run before any row is created, because every row reads its value from m_user.
            LoadUserInfoAndAttributes();

            if (UseLayoutTable)
                this.Controls.Add(new LiteralControl(string.Format("<table class='{0}'>", this.CssClass)));
            // Call order is the row order on the page: user-info rows, then attribute rows, then
            // the save button.
            CreateUserInfoControls();
            CreateUserAttributesControls();

            // The button appears only when some part is editable; with both modes off the form is
            // read-only.
            if (EditAttributesMode || EditInfoMode)
            {
                if (ShowSaveButton)
                {
                    if (UseLayoutTable)
                    {
                        this.Controls.Add(new LiteralControl(string.Format("<tr class='{0}'>", this.CssClass)));
                        this.Controls.Add(new LiteralControl(string.Format("<td class='{0}' colspan='2'>", this.CssClass)));
                    }
                    else
                        this.Controls.Add(new LiteralControl(string.Format("<div class='{0}'>", this.CssClass)));

                    Button but = new Button();
                    but.Text = NameForSaveButton;
                    // The button must be recreated on every request, as CreateChildControls does,
                    // for its Click to be raised on postback.
                    but.Click += new EventHandler(SaveUser);
                    but.CssClass = this.CssClass;
                    this.Controls.Add(but);

                    if (UseLayoutTable)
                    {
                        this.Controls.Add(new LiteralControl("</td>"));
                        this.Controls.Add(new LiteralControl("</tr>"));
                    }
                    else
                        this.Controls.Add(new LiteralControl("</div>"));
                }
            }
            if (UseLayoutTable)
                this.Controls.Add(new LiteralControl("</table>"));
        }

        /// <summary>
        /// Rebuilds the children after binding so the form reflects the current UserId and
        /// settings, e.g. when a page sets UserId and then calls DataBind.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            CreateChildControls();
        }
        #endregion

        /// <summary>
        /// Leaves m_user as either the stored user, with attribute values when ShowUserAttributes
        /// is set, or a blank user with Id -1 carrying the USER attribute definitions. Example:
        /// UserId "42" loads user 42; "" or "abc" gives -1 and the blank form; an id for which
        /// GetUser returns null also ends at -1.
        /// </summary>
        private void LoadUserInfoAndAttributes()
        {
            m_user = new Rentara.Domain.NBUser();
            m_user.Id = ConvertUserIdToInt();

            if (m_user.Id >= 0)
            {
                try
                {
                    Rentara.Domain.NBUser dbUser = Rentara.Repository.NBUserRepository.Current.GetUser(m_user.Id, false);
                    if (dbUser != null)
                    {
                        m_user = dbUser;
                        if (ShowUserAttributes)
                            m_user = Rentara.Repository.NBUserRepository.Current.LoadUserAttributes(m_user);
                    }
                    else
                        m_user.Id = -1;
                }
                catch
                {
                    // Marks the user as not loaded and rethrows, so repository failures reach the
                    // page instead of showing a blank form.
                    m_user.Id = -1;
                    throw;
                }
            }

            // Also reached after a null lookup above, so an unknown id still gets the attribute
            // definitions.
            if (m_user.Id < 0)
            {
                if (ShowUserAttributes)
                {
                    try
                    {
                        // Any exception from this lookup is swallowed, leaving Attributes as the
                        // new NBUser had it, so the info rows still render.
                        m_user.Attributes = Rentara.Repository.NBAttributeRepository.Current.GetAttributes(Domain.AttributeType.USER);
                    }
                    catch
                    {
                    }
                }
            }
        }

        private int ConvertUserIdToInt()
        {
            try
            {
                // Any value Convert.ToInt32 rejects, such as empty text, "abc" or a number beyond
                // the Int32 range, lands in the catch and maps to -1.
                int iResult = Convert.ToInt32(UserId);
                return iResult;
            }
            catch
            {
                return -1;
            }
        }

        private void CreateUserInfoControls()
        {
            // Rows are first name, last name, display name unless AutoSetDisplayName, email, login
            // name and, when ShowPasswordField, password; EditInfoMode picks text box or label for
            // each.
            if (ShowUserInfo)
            {
                // Create Firstname, Lastname....
                string firstNameTbxId = CreateNameValueControls(NameForFirstName, m_user.FirstName, m_firstNameId, EditInfoMode);
                string lastNameTbxId = CreateNameValueControls(NameForLastName, m_user.LastName, m_lastNameId, EditInfoMode);

                // The script needs the client IDs of the first- and last-name boxes, which
                // CreateNameValueControls returns only in edit mode.
                if (AutoFillDisplayName && !AutoSetDisplayName)
                {
                    // Called from the display-name box's onfocus: if that box is empty or holds
                    // one space, it joins the first and last name with a space, e.g. "Ann" and
                    // "Lee" give "Ann Lee".
                    string scr = @"
<script language=""javascript"">//alert(""X"");
function autoFillDisplayNameF(tbx)
{
	if(tbx.value.length==0 || tbx.value== "" "")
	{
		nameTbx = this.document.getElementById(""" + firstNameTbxId + @"""); 
		lastnameTbx = this.document.getElementById(""" + lastNameTbxId + @""");
		tbx.value = nameTbx.value+"" ""+lastnameTbx.value;
	}
}
</script>";
                    Literal lt = new Literal();
                    lt.Text = scr;
                    this.Controls.Add(lt);
                }
                if (!AutoSetDisplayName)
                {
                    CreateNameValueControls(NameForDisplayName, m_user.DisplayName, m_displayNameId, EditInfoMode,
                        AutoFillDisplayName ? "autoFillDisplayNameF(this)" : null);
                }
                CreateNameValueControls(NameForEmail, m_user.Email, m_emailId, EditInfoMode);
                CreateNameValueControls(NameForLoginName, m_user.LoginName, m_loginNameId, EditInfoMode);
                if (ShowPasswordField)
                {
                    // Passing !ShowClearPassword as textModePassword masks the value both in the
                    // text box and in the read-only label.
                    CreateNameValueControls(NameForPassword, m_user.PassWord, m_passwordId, EditInfoMode, null, !ShowClearPassword);
                }
            }
        }

        private void CreateUserAttributesControls()
        {
            // One row per entry in m_user.Attributes, editable when EditAttributesMode is true;
            // the box ID is built from the attribute Id so SaveUser can find it again.
            if (ShowUserAttributes)
            {
                foreach (Rentara.Domain.NBAttribute attr in m_user.Attributes)
                {
                    CreateNameValueControls(attr.Name, attr.Value, m_attrValueIdPrefix + attr.Id.ToString(), EditAttributesMode);
                }
            }
        }

        private string CreateNameValueControls(string name, string value, string valueId, bool editMode,
            string onFocusScriptFunction)
        {
            return CreateNameValueControls(name, value, valueId, editMode, onFocusScriptFunction, false);
        }

        /// <summary>
        /// Appends one row to Controls: opening wrapper, caption label, BetweenCode, a text box in
        /// edit mode or a value label otherwise, closing wrapper. Returns the text box's ClientID
        /// for client script, or an empty string in read-only mode.
        /// </summary>
        private string CreateNameValueControls(string name, string value, string valueId, bool editMode,
            string onFocusScriptFunction, bool textModePassword)
        {
            string retValue = string.Empty;
            
            if (UseLayoutTable)
            {
                //create row...
                this.Controls.Add(new LiteralControl(string.Format("<tr class='{0}'>", this.CssClass)));
                //create cell before label: td...
                this.Controls.Add(new LiteralControl(string.Format("<td class='{0}'>", NameCssClass)));
            }
            else
            {
                this.Controls.Add(new LiteralControl(string.Format("<div class='{0}'>", this.CssClass)));
            }

            Label lb = new Label();
            lb.Text = name;
            lb.SkinID = NameCssClass;
            lb.CssClass = NameCssClass;
            this.Controls.Add(lb);

            if (UseLayoutTable)
            {
                this.Controls.Add(new LiteralControl("</td>"));
                //create cell before value: td...
                this.Controls.Add(new LiteralControl(string.Format("<td class='{0}'>", ValueCssClass)));
            }

            // An unset BetweenCode reads as empty, which adds an empty literal that renders
            // nothing.
            if (BetweenCode != null)
                this.Controls.Add(new LiteralControl(this.BetweenCode));

            if (editMode)
            {
                TextBox tbx = new TextBox();
                // The fixed ID lets the box recreated on postback receive its posted value and
                // lets SaveUser's FindControl locate it.
                tbx.ID = valueId;
                tbx.Text = value;
                tbx.SkinID = ValueCssClass;
                tbx.CssClass = ValueCssClass;
                if (textModePassword)
                    tbx.TextMode = TextBoxMode.Password;
                if(InputColumns.HasValue)
                    tbx.Columns=InputColumns.Value;
                // Only the display-name row passes a script call, and only when
                // AutoFillDisplayName is set.
                if (AutoFillDisplayName && !string.IsNullOrEmpty(onFocusScriptFunction))
                {
                    tbx.Attributes.Add("onfocus", onFocusScriptFunction);
                }
                    this.Controls.Add(tbx);

                // ClientID includes the naming-container prefixes, which is why the script uses it
                // instead of valueId.
                retValue = tbx.ClientID;
            }
            else
            {
                Label lbValue = new Label();
                // A read-only password shows a fixed mask instead of the value; other values are
                // HTML-encoded because Label writes its Text as markup.
                if (textModePassword)
                    lbValue.Text = "********";
                else
                    lbValue.Text = System.Web.HttpUtility.HtmlEncode(value);
                lbValue.SkinID = ValueCssClass;
                lbValue.CssClass = ValueCssClass;
                this.Controls.Add(lbValue);
            }

            if (UseLayoutTable)
            {
                this.Controls.Add(new LiteralControl("</td>"));
                this.Controls.Add(new LiteralControl("</tr>"));
            }
            else
                this.Controls.Add(new LiteralControl("</div>"));

            return retValue;
        }

        private string CreateNameValueControls(string name, string value, string valueId, bool editMode)
        {
            return this.CreateNameValueControls(name, value, valueId, editMode, null);
        }

        protected void SaveUser(object sender, EventArgs e)
        {
            // Click handler of the save button built in CreateChildControls.
            SaveUser();
        }

        /// <summary>
        /// Copies posted values into m_user, lets BeforeSaveUser cancel, saves the user, then saves
        /// attribute values for a user with a positive Id. A taken login name skips only the user
        /// save and its exception waits until the end, so attribute values of an existing user are
        /// still written first.
        /// </summary>
        public void SaveUser()
        {
            TextBox tbx;
            bool bDoNotCancel = true;

            // m_user is null only when CreateChildControls has not run on this instance; the fresh
            // user is marked new with Id -1.
            if (m_user == null)
            {
                m_user = new Rentara.Domain.NBUser();
                m_user.Id = -1;
                m_user.IsNew = true;
            }


            string nonUniqueLoginName = string.Empty;

            // Posted info is read only when those fields were rendered as text boxes; otherwise
            // the loaded values stay and no user save happens.
            if (ShowUserInfo && EditInfoMode)
            {
                bool bUsePassword = true;

                tbx = (TextBox)this.FindControl(m_firstNameId);
                // FindControl gives null for a row that was not rendered, e.g. the password when
                // ShowPasswordField is false; the loaded value is then kept.
                if (tbx != null)
                    m_user.FirstName = tbx.Text;

                tbx = (TextBox)this.FindControl(m_lastNameId);
                if (tbx != null)
                    m_user.LastName = tbx.Text;

                if (AutoSetDisplayName)
                    m_user.DisplayName = string.Format("{0} {1}", m_user.FirstName, m_user.LastName);
                else
                {
                    tbx = (TextBox)this.FindControl(m_displayNameId);
                    if (tbx != null)
                        m_user.DisplayName = tbx.Text;
                }

                tbx = (TextBox)this.FindControl(m_emailId);
                if (tbx != null)
                    m_user.Email = tbx.Text;

                tbx = (TextBox)this.FindControl(m_loginNameId);
                if (tbx != null)
                    m_user.LoginName = tbx.Text;

                if (ShowPasswordField)
                {
                    tbx = (TextBox)this.FindControl(m_passwordId);
                    if (tbx != null)
                        m_user.PassWord = tbx.Text;

                    // A password-mode TextBox does not send its stored text back to the browser,
                    // so empty here means nothing was typed; bUsePassword is then passed to Save
                    // as false.
                    if (!ShowClearPassword && (m_user.PassWord == null || m_user.PassWord == string.Empty))
                    {
                        bUsePassword = false;
                    }
                }
                else
                    bUsePassword = false;

                if (ThrowOnNonUniqueLoginName)
                {
                    int userId = Rentara.Repository.NBUserRepository.Current.GetUserIdFromUserName(m_user.LoginName);
                    // A positive id that differs from m_user.Id means another user owns the name;
                    // the same id is this user keeping its own name. The name is blanked on m_user
                    // and kept for the exception thrown at the end.
                    if (userId > 0 && userId != m_user.Id)
                    {
                        nonUniqueLoginName = m_user.LoginName;
                        m_user.LoginName = string.Empty;
                    }
                }

                // Raise BeforeSaveUser event, if registered
                if (this.BeforeSaveUser != null)
                {
                    // The handler gets the same m_user instance and may change it or set
                    // CancelSave.
                    SaveUserEventArgs args = new SaveUserEventArgs(m_user);
                    BeforeSaveUser(this, args);
                    bDoNotCancel = !args.CancelSave;
                }

                // Either a cancel or a taken login name skips the user save; the steps after it
                // still run.
                if (bDoNotCancel && string.IsNullOrEmpty(nonUniqueLoginName))
                {
                    Rentara.Repository.NBUserRepository.Current.Save(m_user, bUsePassword, false, false, false);
                }

                // Stores the Id left after the save step so the next rebuild loads this user; for
                // a new user whose save was skipped this is "-1".
                this.UserId = m_user.Id.ToString();
            }

            // Requires a positive Id, so a new user whose save was skipped gets no attribute
            // values saved.
            if (ShowUserAttributes && EditAttributesMode && m_user.Id > 0)
            {
                // These are the attributes loaded during CreateChildControls, so the same Ids
                // produce the same text box IDs as when rendering.
                foreach (Rentara.Domain.NBAttribute attr in m_user.Attributes)
                {
                    tbx = (TextBox)this.FindControl(m_attrValueIdPrefix + attr.Id.ToString());
                    if (tbx != null)
                    {
                        attr.Value = tbx.Text;
                    }
                }

                // A cancel from BeforeSaveUser skips this save too; when the info part is not
                // edited the event is never raised and the save proceeds.
                if (bDoNotCancel)
                {
                    Rentara.Repository.NBAttributeRepository.Current.SaveValues(m_user);
                }
            }

            if (!string.IsNullOrEmpty(nonUniqueLoginName))
                throw new Rentara.Domain.Exceptions.LoginNameIsNotUniqueException("Loginname is not unique", nonUniqueLoginName);
        }

        public void RemoveUser(bool deleteIfUserInUsergroups)
        {
            RemoveUser();
        }

        public void RemoveUser()
        {
            // Deletes the currently loaded m_user, so CreateChildControls must have run on this
            // instance first.
            Rentara.Repository.NBUserRepository.Current.Delete(m_user);

            m_user = new Rentara.Domain.NBUser();
            // "0" makes the rebuild look up id 0; if GetUser returns null for it, the blank
            // new-user form is shown.
            UserId = "0";

            // Reruns CreateChildControls so the page stops showing the deleted user.
            DataBind();
        }
    }
}
