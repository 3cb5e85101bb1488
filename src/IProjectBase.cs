/*
 * Read-only project fields keyed by a string ProjectID: group, type, status, leader, result unit,
 * cost and price models, fixed price, payment count and probability.
 */
using System;

public interface IProjectBase
{
    string ProjectID { get; }
    string ProjectName { get; }
    string ProjectGroup { get; }
    string ProjectType { get; }
    int Status { get; }
    string ProjectLeader { get; }
    string SuperDirector { get; }
    string ResultUnit { get; }
    int CostModel { get; }
    int PriceModel { get; }
    double FixedPrice { get; }
    int NoOfPayment { get; }
    /// <summary>
    /// StartDate and EndDate are nullable, so either date may be absent.
    /// </summary>
    DateTime? StartDate { get; }
    DateTime? EndDate { get; }
    double Probability { get; }
}
