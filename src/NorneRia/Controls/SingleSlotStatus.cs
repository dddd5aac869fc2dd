using System;

namespace NorneRia.Controls
{
    /// <summary>
    /// One slot of the Status page: the key chain at this position and where it is.
    /// </summary>
    public class SingleSlotStatus
    {
        public int position;
        public int SolviRioID;
        public string Barcode = "";
        public bool Enabled;
        public string Label = "";
        public string Description = "";
        public string Color = "";
        public SlotStatus Status;
        public DateTime Picked;
        public string PickedByUser = "";
        public string KeyConductorName = "";
        public string ReservationByUser = "";
        public DateTime ReservationStart;
        public DateTime ReservationEnd;
    }
}
