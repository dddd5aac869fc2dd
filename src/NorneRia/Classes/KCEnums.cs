using System;
using System.Linq;
using System.Web;

namespace NorneRia.Classes
{
    public class KCEnums
    {
        /// <summary>
        /// These values are stored in one byte, so at most eight options fit. Options combine by
        /// OR: AllowPartialReturn | AllowDirectReturn gives 0x05.
        /// </summary>
        [Flags]
        public enum ReturnOptions : byte
        {
            None = 0,
            AllowPartialReturn = 0x01,
            AllowUnauthorizedReturn = 0x02,
            AllowDirectReturn = 0x04,
            DisableHandOver = 0x08,
            /// <summary>
            /// This is an alias of AllowPartialReturn (0x01), not a separate bit.
            /// </summary>
            Default = AllowPartialReturn
        }

        [Flags]
        public enum PickOptions : byte
        {
            None = 0,
            AllowPartialPick = 0x01,
            Default = AllowPartialPick
        }
        public enum KeyLabelAction : byte
        {
            None = 0,
            Bind = 1,
            ExclusivePick = 2
        }
        /// <summary>
        /// Numbering starts at 1, so default(GroupType), which is 0, matches no named member.
        /// </summary>
        public enum GroupType
        {
            Normal = 1,
            Reservation = 2
        }
        /// <summary>
        /// These numeric codes are exchanged with the cabinets, so existing values must not be
        /// renumbered.
        /// </summary>
        public enum KCEventTypeLog : byte
        {
            EVENT_OK_ACK = 1,   //Service event. Event ID is the same of command confirmed

            EVENT_ERROR_NAK = 2,    //Service event. Event ID is the same of command failed
            EVENT_USER_LOGON = 3,  //User ID logged on, if BindTerminal=1 then additional data: KeyChain number (1,2...)
            EVENT_USER_LOGOFF = 4,  //User ID logged off, if BindTerminal=1 then additional data: KeyChain number (1,2...)
            EVENT_DOOR_OPENED = 5,  //Door has been opened
            EVENT_DOOR_CLOSED = 6,  //Door has been closed
            EVENT_KEY_RELEASED = 7,  //SolviRio released with SolviRio number as additional data
            EVENT_KEY_RETURNED = 8, //SolviRio returned with SolviRio number as additional data
            EVENT_KEY_UNKNOWN = 9,  //Unknown SolviRio detected in terminal
            EVENT_KEY_REQ_DENIED = 10,  //Key to request not allowed as User ID doesn't have priviliges
            EVENT_KEY_NOT_PICKED = 11,  //Unable to complete Pick for additional data SolviRio number of failed Key
            EVENT_KEY_REMOVED = 12,   //SolviRio removed from terminal. additaional data: SolviRio
            EVENT_LOGIN_ERROR = 13,  // Failed login
            EVENT_AUTO_LOGOFF = 14,   // Automatic user logoff done
            EVENT_DOOR_OPEN_NO_VALID_USER = 15, //This event occurs when the Door was opened without valid user
            EVENT_SETTINGS_APPLIED = 16,     //Settings applied successfully
            EVENT_NETWORK_NO_CONNECTION = 17,    //No network connection detected
            EVENT_NETWORK_SERVER_UNREACHABLE = 18,  //Connection to Enterprise Server is down
            EVENT_NETWORK_OTHER_ERROR = 19,     //Network IP Address error, Wrong Subclass mask, IP Address conflict etc.
            EVENT_USB_READ_ERROR = 20,  //USB connection could not be established
            EVENT_USB_WRITE_ERROR = 21,    //USB Storage device could not be accessed
            EVENT_BARCODE_READER_ERROR = 22,    //Barcode Reader not responding
            EVENT_uCONTROLLER_ERROR = 23,   //communaction with microcontroller lost
            EVENT_INTERNAL_BOARD_ERROR = 24,    // communication with one or more internal boards lost

            EVENT_GET_EVENTS = 25,  //Get events command executed successfully
            EVENT_GET_REGISTER = 26,    //Get register command executed successfully
            EVENT_PUT_USERS = 27,   //Put users command executed successfully
            EVENT_PUT_KEYS = 28,    //Put keys command executed successfully
            EVENT_PUT_CONFIG = 29,  //Put configuration command executed successfully
            EVENT_REQUEST_DATE_TIME = 30, //Request date/time command executed successfully
            EVENT_SET_DATE_TIME = 31,   //Set date/time command executed successfully
            EVENT_DO_LOGON = 32, //DO Logon command executed successfully
            EVENT_DO_DOOR_OPEN = 33  ,   //DO DoorOpen command executed sucessfully
            EVENT_DO_GET_KEY = 34,    //DO Get Key command executed successfully

            EVENT_19_INCH_BOARD_ERROR = 35, //communication lost with one or more physical boards connected to touch screen of KC501
            EVENT_INVALID_ITEM_SCANNED = 36,    //Wrongly barcode scanned in barcode reader
            EVENT_UNKNOWN_ITEM_SCANNED = 37,   //Unknown barcode scanned in barcode reader
            // KC Supervisor specific events
            EVENT_SU_LOCKER_COMPLETE = 38,// Ok response regarding a fill command. Locker filled with all keys
            EVENT_SU_LOCKER_EMPTY = 39, //Ok response regarding an empty command. Locker is not holding any keys
            EVENT_SU_LOCKER_DEFECT = 40, //Error response in the case where there are trapped keys within the locker
            EVENT_SU_RELEASE_ROW = 41, // Ok response to EVENT_SU_LOCKER_EMPTY row command
            EVENT_SU_RELEASE_ALL = 42,    //Ok response to EVENT_SU_LOCKER_EMPTY all command
            EVENT_REMOTE_RELEASE = 43,  //Send this event to server in case of remote release (KW)
            NOT_ALL_KEYS_RETURNED = 44,//Unable to get all keys to bind successfully
            /// <summary>
            /// This is one past the last real code (44) and can serve as an exclusive upper bound
            /// when validating incoming codes.
            /// </summary>
            EVENT_MAX_VALUE = 45
        }
        public enum SolviRioSorting : byte
        {
            PositionAsc = 0,
            /// <summary>
            /// This shares the value 0 with PositionAsc, so converting 0 to a name may yield either
            /// one.
            /// </summary>
            Default = PositionAsc,
            PositionDesc = 1,
            LabelAsc = 2,
            LabelDesc = 3,
            DescriptionAsc = 4,
            DescriptionDesc = 5
        }

        public enum LoginMethod : byte
        {
            UserCodeAndPinCode = 0,
            PinCodeOnly = 1,
            SwipeCardAndPinCode = 2,
            SwipecardOnly = 3,
            UserCodeOrSwipeCardAndPinCode = 4,

            /// <summary>
            /// Each external variant is its base method with bit 0x10 set. For example, PinCodeOnly
            /// 1 | 0x10 gives PinCodeOnlyExternal 17.
            /// </summary>
            UserCodeAndPinCodeExternal = 16,
            PinCodeOnlyExternal = 17,
            SwipeCardAndPinCodeExternal = 18,
            SwipecardOnlyExternal = 19,
            UserCodeOrSwipeCardAndPinCodeExternal = 20,

            Default = UserCodeAndPinCode
        }

        public enum CopType : byte
        {
            Undefined = 0,
            Normal = 1,
            MasterWithLoginRights = 2,
            MasterWithLoginAndKeyChainRights = 3,
            MasterCodeWithLoginRights = 4,
            MasterCodeWithLoginRightsForMaintenace = 5,
            MasterComparison = 6,
            KeyMappingPackage = 7
        }

        public enum OpenKeyCardMode : byte
        {
            Undefined = 0,
            Update = 1,
            Cancel = 2,
            CancelAndUpdate = 3,
            Verify = 4,
            VerifyAndUpdate = 5,
            VerifyAndCancel = 6,
            VerifyAndCancelAndUpdate = 7
        }

        public enum KCMaintenanceMode : byte
        {
            Undefined = 0,
            Administration = 1,
            Library = 2,
            SpecialService = 3,
            Serviceman = 4,
            Manufacturer = 5
        }

        public enum LoginReader : byte
        {
            Auto = 0,
            ProMagMiFare = 1,
            ProMagDESFire = 2,
            LegicPrime = 3,
            HIDWiegand37 = 4,
            Barcode = 5
        }

        public enum InterfaceType : byte
        {
            USB = 0,
            TCP = 1,
            Application = 2
        }
        /// <summary>
        /// This is one bit per day, with Sunday at bit 0 up to Saturday at bit 6. The top bit 0x80
        /// is the supervisor flag.
        /// </summary>
        [Flags]
        public enum ActiveDays : byte
        {
            None = 0,

            Sunday      =   0x01,
            Monday      =   0x02,
            Tuesday     =   0x04,
            Wednesday   =   0x08,
            Thursday    =   0x10,
            Friday      =   0x20,
            Saturday    =   0x40,

            /// <summary>
            /// This combination evaluates to 0x3E.
            /// </summary>
            Weekdays    =   Friday | Thursday | Wednesday | Tuesday | Monday,
            /// <summary>
            /// This combination evaluates to 0x41.
            /// </summary>
            Weekends    =   Sunday | Saturday,
            /// <summary>
            /// This combination evaluates to 0x7F, covering all seven day bits.
            /// </summary>
            AllDays     =   Sunday | Saturday | Weekdays,

            SuperVisor = 0x80,
            SuperVisorWeekdays = SuperVisor | Weekdays,
            SuperVisorWeekends = SuperVisor | Weekends,
            /// <summary>
            /// This is 0xFF, with every bit of the byte set.
            /// </summary>
            SuperVisorAllDays = SuperVisor | AllDays,
        }

        /// <summary>
        /// The values are built from three bits: 0x01 for month first, 0x02 for slash separators
        /// and 0x04 for the 12-hour clock. For example, 0x06 is DayMonthYearSlash12.
        /// </summary>
        public enum DateTimeFormat : byte
        {
            DayMonthYearDash24 = 0x00,
            MonthDayYearDash24 = 0x01,
            DayMonthYearSlash24 = 0x02,
            MonthDayYearSlash24 = 0x03,
            DayMonthYearDash12 = 0x04,
            MonthDayYearDash12 = 0x05,
            DayMonthYearSlash12 = 0x06,
            MonthDayYearSlash12 = 0x07,
        }
    }
}
