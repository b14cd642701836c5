using System;
using System.Xml.Serialization;
using Microsoft.Win32.TaskScheduler;

namespace ScanWinUi.Components.TaskScheduler
{
    /// <summary>
    /// Immutable once constructed: every property is get-only, so a changed schedule means building
    /// a new instance.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "TaskSchedule")]
    public sealed class TaskSchedule
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the type.
        /// </summary>
        public TaskSchedule() {}

        /// <summary>
        /// Arguments are stored exactly as given, with no range or null checks; interval and
        /// duration are whole hours.
        /// </summary>
        public TaskSchedule(string description, DaysOfTheWeek daysOfTheWeek, DateTime startTime,
                            int hourlyInterval, int hourlyDuration, DateTime expiryDate, string startInPath, string batchName, string username, string password)
        {
            Description = description;
            DaysOfTheWeek = daysOfTheWeek;
            StartTime = startTime;
            HourlyInterval = hourlyInterval;
            HourlyDuration = hourlyDuration;
            ExpiryDate = expiryDate;
            StartInPath = startInPath;
            BatchName = batchName;
            Username = username;
            Password = password;
        }

        [XmlElement(ElementName = "Description")]
        public string Description { get; }

        /// <summary>
        /// DaysOfTheWeek is a flags enum, so one value can hold several weekdays combined.
        /// </summary>
        [XmlElement(ElementName = "DaysOfTheWeek")]
        public DaysOfTheWeek DaysOfTheWeek { get; }

        [XmlElement(ElementName = "StartTime")]
        public DateTime StartTime { get; }

        [XmlElement(ElementName = "HourlyInterval")]
        public int HourlyInterval { get; }

        [XmlElement(ElementName = "HourlyDuration")]
        public int HourlyDuration { get; }

        [XmlElement(ElementName = "ExpiryDate")]
        public DateTime ExpiryDate { get; }

        [XmlElement(ElementName = "BatchName")]
        public string BatchName { get; }

        [XmlElement(ElementName = "StartInPath")]
        public string StartInPath { get; }

        [XmlElement(ElementName = "Username")]
        public string Username { get; }

        [XmlElement(ElementName ="Password")]
        public string Password { get; }
    }
}
