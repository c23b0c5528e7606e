/*
 * Caches car activity records locally and reads them back for the selected competition, with the
 * school name of the matching team added. Both queries left-join CompetitionTeam on car number and
 * competition. Each CreationDate is shifted from server time to local time before the list is
 * returned, newest first. CarActivityGroup bundles activities under a day label.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Utils;

namespace TelviLix.Models
{
    // SQLite db record for local storage of remote Car Activity
    public class CarActivity : TelviLix.Shared.Models.CarActivity, IBaseModel
    {
        [SQLite.PrimaryKey]
        public string Uuid { get { return CarActivityID.ToString(); } set { } }

        private string schoolName;
        public string SchoolName { get { return schoolName; } set { schoolName = value; } }
        /// <summary>
        /// Pads the car number to three digits: car 7 gives "#007 – " followed by the school name.
        /// </summary>
        public string CarAndSchool { get { return "#" + CarNum.ToString("D3") + " – " + SchoolName; } }

        #region IBaseModel

        public async Task UpsertAsync(SQLite.SQLiteAsyncConnection conn, bool fromRemote)
        {
            await conn.InsertOrReplaceAsync(this);
        }

        #endregion

        public static async Task<List<CarActivity>> GetAllForCarNumAsync(int carNum)
        {
            // The left join keeps activities that have no matching team; their SchoolName stays
            // null. The ? placeholders bind the selected competition and then the car number, in
            // that order.
            var activities = await App.Instance.Database.Connection.QueryAsync<CarActivity>("SELECT ca.*, ct.[" + nameof(SchoolName) + "] FROM CarActivity AS ca LEFT JOIN CompetitionTeam AS ct ON ca.CarNum = ct.CarNum AND ca.CompetitionID = ct.CompetitionID WHERE ca.CompetitionID = ? AND ca.CarNum = ? ORDER BY ca.CreationDate DESC", Competition.SelectedID, carNum);

            foreach (CarActivity activity in activities)
            {
                // Every row is converted after loading, so callers of these methods never see
                // server-time values.
                activity.CreationDate = DateTimeHelper.ConvertFromServerToLocalTime(activity.CreationDate);
            }

            return activities;
        }

        public static async Task<List<CarActivity>> GetAllAsync()
        {
            var activities = await App.Instance.Database.Connection.QueryAsync<CarActivity>("SELECT ca.*, ct.[" + nameof(SchoolName) + "] FROM CarActivity AS ca LEFT JOIN CompetitionTeam AS ct ON ca.CarNum = ct.CarNum AND ca.CompetitionID = ct.CompetitionID WHERE ca.CompetitionID = ? ORDER BY ca.CreationDate DESC", Competition.SelectedID);

            foreach (CarActivity activity in activities)
            {
                activity.CreationDate = DateTimeHelper.ConvertFromServerToLocalTime(activity.CreationDate);
            }

            return activities;
        }

    }

    public class CarActivityGroup : List<CarActivity>
    {
        public String CarActivityDate { get; set; }

        public CarActivityGroup(String day)
        {
            CarActivityDate = day;
        }

    }
}
