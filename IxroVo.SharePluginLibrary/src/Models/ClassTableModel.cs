/*
 * Stores one timetable entry: week number, period, course name and time, ids for the entry and its
 * courseware, and two flags. It is a plain class with no change notification, so a bound view sees
 * only the values present when it binds.
 */
using System;

namespace IxroVo.SharePluginLibrary.Models
{
    public class ClassTableModel
    {
        /// <summary>
        /// Stored as given; no range is checked, so any int is accepted.
        /// </summary>
        private int week;
        public int Week
        {
            get { return week; }
            set { week = value; }
        }

        private string period;
        public string Period
        {
            get { return period; }
            set { period = value; }
        }

        private string courseName;
        public string CourseName
        {
            get { return courseName; }
            set { courseName = value; }
        }

        private DateTime courseTime;
        public DateTime CourseTime
        {
            get { return courseTime; }
            set { courseTime = value; }
        }

        private string id;
        public String Id
        {
            get { return id; }
            set { id = value; }
        }

        private string coursewareId;
        public String CoursewareId
        {
            get { return coursewareId; }
            set { coursewareId = value; }
        }

        private bool isTeacherArrange;
        public Boolean IsTeacherArrange
        {
            get { return isTeacherArrange; }
            set { isTeacherArrange = value; }
        }

        private bool isNew;
        public Boolean IsNew
        {
            get { return isNew; }
            set { isNew = value; }
        }
    }
}
