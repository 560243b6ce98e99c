/*
 * Declares GameAnalytics enums for error severity, gender, progression status and resource flow
 * direction.
 */
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        /// <summary>
        /// Undefined is listed first in each enum here, so it is each enum's default value, 0.
        /// </summary>
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }

    public enum GAGender
    {
        Undefined,
        male,
        female
    }

    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }

    public enum GAResourceFlowType
    {
        Undefined,
        Source,
        Sink
    }
}
