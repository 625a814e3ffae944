/*
 * Carries the outcome of one firewall command: a success flag, the command text, its output, a
 * health state, an optional tag and a time. DateTime stays at DateTime.MinValue until SetDate is
 * called. Tag stays null unless the five-argument constructor is used, and Result is empty text in
 * the constructors that take no result.
 */
using System;

namespace SP_CMD
{
    public class FwQueryResult
    {
        public bool Success;
        public string Result;
        public string Command;
        public FwHealthState HealthState;
        public string Tag;
        public DateTime DateTime = DateTime.MinValue;

        public FwQueryResult()
        {
            Success = false;
            Result = string.Empty;
            HealthState = FwHealthState.Unknown;
            Command = string.Empty;
        }

        public FwQueryResult(bool _Success, string _Command, FwHealthState _FwHealthState)
        {
            Success = _Success;
            Result = string.Empty;
            HealthState = _FwHealthState;
            Command = _Command;
        }

        public FwQueryResult(bool _Success, string _Command, string _Result, FwHealthState _FwHealthState)
        {
            Success = _Success;
            Result = _Result;
            HealthState = _FwHealthState;
            Command = _Command;
        }

        public FwQueryResult(bool _Success, string _Command, string _Result, FwHealthState _FwHealthState, string _Tag)
        {
            Success = _Success;
            Result = _Result;
            HealthState = _FwHealthState;
            Command = _Command;
            Tag = _Tag;
        }

        /// <summary>
        /// SpCmd calls this with the time taken just before the command ran.
        /// </summary>
        public void SetDate(DateTime date) => DateTime = date;
    }
}
