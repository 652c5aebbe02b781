/*
 * Holds instruments as records of a name, a numeric Uic, a display order and an optional icon tag,
 * and collects them in a List subclass whose Add overloads build each record from those parts.
 */
namespace Wellevia.ClientApp.Core.Models
{
    public class InstrumentRecord
    {
        #region Properties

        public string Name { set; get; }
        public int Uic { set; get; }
        public int DisplayOrder { get; set; }
        public string IconTag { set; get; }

        #endregion

        public InstrumentRecord(string name, int uic, int displayOrder, string iconTag = null)
        {
            this.Name = name;
            this.Uic = uic;
            this.DisplayOrder = displayOrder;
            this.IconTag = iconTag;
        }
    }


    public class InstrumentRegistry : System.Collections.Generic.List<InstrumentRecord>
    {
        public void Add(string name, int uic, int displayOrder)
        {
            // Forwards with a null icon tag, so both overloads end in the locked add below.
            this.Add(name, uic, displayOrder, null);
        }

        public void Add(string name, int uic, int displayOrder, string iconTag)
        {
            // Only these two overloads take the lock; inherited List members, reads included, do
            // not.
            lock (this)
            {
                // Calls the inherited List.Add, because the argument is a record and not the
                // separate parts.
                this.Add(new InstrumentRecord(name, uic, displayOrder, iconTag));
            }
        }
    }
}
