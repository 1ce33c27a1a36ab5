using System;

namespace Selnovia.OTA.PackagerDaemon
{
    /// <summary>
    /// One progress report of a packaging stage: percent of the stage done and what it is doing.
    /// </summary>
    public class PackageProgressInfo : EventArgs
    {
        public int Percent { get; set; }
        public string ActionInfo { get; set; }
    }
}
