/*
 * Holds the email, name, date and time fields for one row to be sorted. The copy constructor
 * copies email, date and username from another instance; the other constructor stores its email,
 * username and date arguments.
 */
using System;

namespace zalroVex.UI {
    public class TestSortTempObject {

        public string email;
        public string date;
        public DateTime lastDataTime;
        public string username;
        public string nameSortKey;

        public TestSortTempObject(string email, string username, string date, string type) {
            this.email = email;
            this.date = date;
            this.username = username;
        }

        public TestSortTempObject(TestSortTempObject ob) {
            email = ob.email;
            date = ob.date;
            username = ob.username;
        }
    }
}
