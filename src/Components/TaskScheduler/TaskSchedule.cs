/*
 * Holds the settings for one scheduled task as a plain object that XmlSerializer can write to XML
 * under a TaskSchedule root and read back. These settings are the weekdays, start time, hourly
 * repetition, expiry, working folder, batch name and account.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Win32.TaskScheduler;

namespace ScanWinUi.Components.TaskScheduler
{
    /// <summary>
    /// Every property has a public setter, because XmlSerializer writes and reads only those; the
    /// constructor sets them all at once.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "TaskSchedule")]
    public sealed class TaskSchedule
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while reading
        /// XML. Without it, deserialization fails.
        /// </summary>
        public TaskSchedule() {}

        /// <summary>
        /// Copies each argument into its property without checks, so null strings or zero intervals
        /// are stored exactly as given.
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

        /// <summary>
        /// Each element name matches its property name. Changing one alters the XML format, and
        /// files written under the old name would no longer fill that property.
        /// </summary>
        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }

        [XmlElement(ElementName = "DaysOfTheWeek")]
        public DaysOfTheWeek DaysOfTheWeek { get; set; }

        [XmlElement(ElementName = "StartTime")]
        public DateTime StartTime { get; set; }

        [XmlElement(ElementName = "HourlyInterval")]
        public int HourlyInterval { get; set; }

        [XmlElement(ElementName = "HourlyDuration")]
        public int HourlyDuration { get; set; }

        [XmlElement(ElementName = "ExpiryDate")]
        public DateTime ExpiryDate { get; set; }

        [XmlElement(ElementName = "BatchName")]
        public string BatchName { get; set; }

        [XmlElement(ElementName = "StartInPath")]
        public string StartInPath { get; set; }

        [XmlElement(ElementName = "Username")]
        public string Username { get; set; }

        [XmlElement(ElementName ="Password")]
        public string Password { get; set; }
    }
}
