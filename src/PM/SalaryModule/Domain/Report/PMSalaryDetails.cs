/*
 * Plain data holders for a salary report: each PMSalaryDetails ties one PMUser and an optional
 * DateFrom/DateTo range to three lists of entries, for vacancy, time registration and article
 * registration rows. The three lists are created empty on first read and have no setters, so
 * callers fill them by reading the property and adding to the returned instance. The entry classes
 * only store values and do not compute, check or convert anything. Each list type is an empty
 * subclass of List<T> that adds no members.
 */
using System;
using System.Collections.Generic;
using PM.SalaryModule.Domain.Sys;

namespace PM.SalaryModule.Domain.Report
{
    public class PMSalaryDetails
    {
        private PMUser m_employee = null;
        /// <summary>
        /// DateFrom and DateTo are nullable and start as null, which leaves that bound unset;
        /// nothing here checks that DateFrom comes before DateTo.
        /// </summary>
        private DateTime? m_dateFrom = null;
        private DateTime? m_dateTo = null;
        private PMSalaryVacancyList m_vacancy = null;
        private PMSalaryTimeRegistrationList m_timeRegistrations = null;
        private PMSalaryArticleRegistrationList m_articleRegistrations = null;

        public PMUser Employee
        {
            get { return m_employee; }
            set { m_employee = value; }
        }

        public DateTime? DateFrom
        {
            get { return m_dateFrom; }
            set { m_dateFrom = value; }
        }

        public DateTime? DateTo
        {
            get { return m_dateTo; }
            set { m_dateTo = value; }
        }

        public PMSalaryVacancyList Vacancy
        {
            get
            {
                // The list is created on first read and then reused, so entries added through one
                // read of Vacancy are still there on the next, and the property never returns
                // null.
                if (m_vacancy == null)
                    m_vacancy = new PMSalaryVacancyList();
                return m_vacancy;
            }
        }

        public PMSalaryTimeRegistrationList TimeRegistrations
        {
            get
            {
                // This uses the same lazy pattern as Vacancy; with no setter, the only way to
                // replace the contents is to clear and refill the returned list.
                if (m_timeRegistrations == null)
                    m_timeRegistrations = new PMSalaryTimeRegistrationList();
                return m_timeRegistrations;
            }
        }

        public PMSalaryArticleRegistrationList ArticleRegistrations
        {
            get
            {
                if (m_articleRegistrations == null)
                    m_articleRegistrations = new PMSalaryArticleRegistrationList();
                return m_articleRegistrations;
            }
        }

    }

    public class PMSalaryDetailsList : List<PMSalaryDetails>
    {
    }

    public class PMSalaryVacancy
    {
        /// <summary>
        /// String fields start as empty strings rather than null, so a fresh entry reads "" for
        /// TimeCode and Text, though a setter can still store null.
        /// </summary>
        private string m_timeCode = "";
        private DateTime? m_dateFrom = null;
        private DateTime? m_dateTo = null;
        private string m_text = "";

        public string TimeCode
        {
            get { return m_timeCode; }
            set { m_timeCode = value; }
        }

        public DateTime? DateFrom
        {
            get { return m_dateFrom; }
            set { m_dateFrom = value; }
        }

        public DateTime? DateTo
        {
            get { return m_dateTo; }
            set { m_dateTo = value; }
        }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public class PMSalaryVacancyList : List<PMSalaryVacancy>
    {

    }

    public class PMSalaryTimeRegistration
    {
        /// <summary>
        /// Date is a non-nullable DateTime, so an entry that was never given a date reads as
        /// DateTime.MinValue.
        /// </summary>
        private DateTime m_date;
        /// <summary>
        /// Minutes holds a whole count, for example 90 for one and a half hours; the class does no
        /// conversion to hours and accepts any int, including zero or a negative value.
        /// </summary>
        private int m_minutes;
        private string m_timeCode = "";

        public DateTime Date
        {
            get { return m_date; }
            set { m_date = value; }
        }

        public int Minutes
        {
            get { return m_minutes; }
            set { m_minutes = value; }
        }

        public string TimeCode
        {
            get { return m_timeCode; }
            set { m_timeCode = value; }
        }
    }

    public class PMSalaryTimeRegistrationList : List<PMSalaryTimeRegistration>
    {
    }

    public class PMSalaryArticleRegistration
    {
        private DateTime m_date;
        private string m_code = "";
        private string m_codeName = "";
        private string m_name = "";
        private int m_count;
        private string m_unit = "";
        /// <summary>
        /// Cost and VatCost are separate doubles, both 0 until set; neither is derived from the
        /// other or from Count.
        /// </summary>
        private double m_cost;
        private double m_vatCost;
        private string m_internalNote = "";
        private string m_projectCode = "";
        private string m_resultUnit = "";
        /// <summary>
        /// OnSalary is a plain int, 0 by default, stored exactly as given with no check on its
        /// range.
        /// </summary>
        private int m_onSalary;

        public DateTime Date
        {
            get { return m_date; }
            set { m_date = value; }
        }

        public string Code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        public string CodeName
        {
            get { return m_codeName; }
            set { m_codeName = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int Count
        {
            get { return m_count; }
            set { m_count = value; }
        }

        public string Unit
        {
            get { return m_unit; }
            set { m_unit = value; }
        }

        public double Cost
        {
            get { return m_cost; }
            set { m_cost = value; }
        }

        public double VatCost
        {
            get { return m_vatCost; }
            set { m_vatCost = value; }
        }

        public string InternalNote
        {
            get { return m_internalNote; }
            set { m_internalNote = value; }
        }

        public string ProjectCode
        {
            get { return m_projectCode; }
            set { m_projectCode = value; }
        }

        public string ResultUnit
        {
            get { return m_resultUnit; }
            set { m_resultUnit = value; }
        }

        public int OnSalary
        {
            get { return m_onSalary; }
            set { m_onSalary = value; }
        }
    }

    public class PMSalaryArticleRegistrationList : List<PMSalaryArticleRegistration>
    {
    }

}
