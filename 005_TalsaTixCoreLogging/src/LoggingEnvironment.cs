/*
 * Lists logging environments as enum members, each given a readable name through a
 * System.ComponentModel Description attribute that may differ from its short identifier.
 */
namespace TalsaTix.Core.Logging;

using System.ComponentModel;

/// <summary>
/// Environment for logging. Truthfully, this is too structural; should be like the LoggingLevel class
/// </summary>
public enum LoggingEnvironment
{
    /// <summary>
    /// Members have no explicit values, so each takes its position from zero (Local is 0, DEV is 1,
    /// and so on), and inserting or reordering members shifts every later number.
    /// </summary>
    [Description("Local")]
    Local,

    [Description("Development")]
    DEV,

    [Description("Integration")]
    INT,

    [Description("UAT")]
    UAT,

    [Description("Australia")]
    AU,

    [Description("Dubai")]
    DXB,

    [Description("United Arab Emirates")]
    UAE,

    [Description("Enterprise")]
    ENT,

    [Description("Oman")]
    OMN,

    [Description("Algeria")]
    ALG,

    [Description("TalsaTix Shared Services")]
    MSS,

    [Description("Light Fleet Services (TalsaTix Now)")]
    LFS,

    [Description("United Kingdom")]
    UK,

    [Description("United States")]
    US,

    [Description("South Africa")]
    ZA,

    [Description("Dublin -- Shared")]
    DUB,

    [Description("Sydney -- Shared")]
    SYD,

    [Description("Virginia -- Shared")]
    VIR,
}
