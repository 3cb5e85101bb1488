/*
 * Serializable time code record, with a default constructor that sets placeholder values and a
 * full constructor that copies each argument as given, plus a list type.
 */
using System;
using System.Collections.Generic;

namespace PM.SalaryModule.Domain.Time
{
    [Serializable]
    public class PMTimeCode
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string SalaryType { get; set; }
        public double CostPercent { get; set; }
        public double CostPerHour { get; set; }
        public bool IsDebitable { get; set; }
        public int OnSalary { get; set; }

        public PMTimeCode()
        {
            this.ID = -1;
            this.Name = "";
            this.SalaryType = "";
            this.CostPercent = 0;
            this.CostPerHour = 0;
            this.IsDebitable = false;
            this.OnSalary = 0;
        }

        /// <summary>
        /// No argument is checked, so a null name or salaryType stays null, unlike the empty
        /// strings set by the default constructor.
        /// </summary>
        public PMTimeCode(int id, string name, string salaryType, double costPercent, double costPerHour, bool isDebitable, int onSalary)
        {
            this.ID = id;
            this.Name = name;
            this.SalaryType = salaryType;
            this.CostPercent = costPercent;
            this.CostPerHour = costPerHour;
            this.IsDebitable = isDebitable;
            this.OnSalary = onSalary;
        }
    }

    /// <summary>
    /// The list is marked serializable like PMTimeCode so that a whole list can be serialized; the
    /// subclass adds no members.
    /// </summary>
    [Serializable]
    public class PMTimeCodeList : List<PMTimeCode>
    {
    }
}
