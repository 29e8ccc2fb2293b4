/*
 * Holds a snapshot of MPU state as a flat set of value-typed properties, plus a small record for
 * an MPU error tied to a request. A status can be cloned from an earlier one through the copy
 * constructor and then compared with it through Equals. Equals checks every property except
 * RequestID, RequestType and ServiceType. GetHashCode mixes six identifier properties that Equals
 * also checks, so equal statuses hash alike. The error record holds -1 in each field unless its
 * three-argument constructor or the setters supply values, and no state is shared between
 * instances.
 */
using System.Linq;

namespace CALRIVEX.Lib.Cu950
{
/// <summary>
/// MPU status structure that represents a status of MPU
/// </summary>
    public class Cu950MpuStatus
    {
        /// <summary>
        /// Every property is a bool, short or int with a public setter, so instances are mutable
        /// and a field-by-field copy shares nothing with its source.
        /// </summary>
        public bool ActiveAlarmState { get; set; }
        public int AlarmID { get; set; }
        public short AlmActionID { get; set; }
        public short AlmConnectState { get; set; }
        public short AlmControlState { get; set; }
        public short AlmTriggerState { get; set; }
        public short AreaNumber { get; set; }
        public bool Aux1State { get; set; }
        public bool Aux2State { get; set; }
        public short CamConnectState { get; set; }
        public int CameraID { get; set; }
        public short CameraType { get; set; }
        public short CameraUnitID { get; set; }
        public bool CamMenuState { get; set; }
        public bool DefrosterState { get; set; }
        public short DVRAlarmStatus { get; set; }
        public short DVRConnectState { get; set; }
        public int DVRID { get; set; }
        public bool DVRListedState { get; set; }
        public short DVRPlayStatus { get; set; }
        public bool DVRRecordState { get; set; }
        public short DVRSearchStatus { get; set; }
        public bool DVRSetupState { get; set; }
        public short DVRUnitID { get; set; }
        public short GroupSequenceID { get; set; }
        public short GroupSequenceState { get; set; }
        public short MonitorID { get; set; }
        public short MonitorState { get; set; }
        public bool MonLockState { get; set; }
        public int OperatorID { get; set; }
        public short OperatorLevel { get; set; }
        public short OperatorState { get; set; }
        public bool OSDCamera { get; set; }
        public bool OSDDateTime { get; set; }
        public bool OSDGeneral { get; set; }
        public bool OSDMonitor { get; set; }
        /// <summary>
        /// RequestID, RequestType and ServiceType are carried and copied but left out of Equals, so
        /// two statuses that differ only in these three compare equal.
        /// </summary>
        public int RequestID { get; set; }
        public int RequestType { get; set; }
        public short ServiceType { get; set; }
        public short TourSequenceArea { get; set; }
        public short TourSequenceID { get; set; }
        public short TourSequenceState { get; set; }
        public short TourSeqUnitID { get; set; }
        public short UnitID { get; set; }
        public bool WiperState { get; set; }
        public bool NDRFlag { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public Cu950MpuStatus() { }

        /// <summary>
        /// Copy constructor
        /// Create new instance with copied values from one of previos status
        /// </summary>
        /// <param name="prevSts">Previous status of MPU</param>
        public Cu950MpuStatus(Cu950MpuStatus prevSts)
        {
            // Copies all 46 properties in declaration order, and because each is a value type,
            // later edits to either instance do not show in the other. A null prevSts throws
            // NullReferenceException at this first read. A property added to the class must also
            // be added here, or the copy keeps that property's default value.
            this.ActiveAlarmState = prevSts.ActiveAlarmState;
            this.AlarmID = prevSts.AlarmID;
            this.AlmActionID = prevSts.AlmActionID;
            this.AlmConnectState = prevSts.AlmConnectState;
            this.AlmControlState = prevSts.AlmControlState;
            this.AlmTriggerState = prevSts.AlmTriggerState;
            this.AreaNumber = prevSts.AreaNumber;
            this.Aux1State = prevSts.Aux1State;
            this.Aux2State = prevSts.Aux2State;
            this.CamConnectState = prevSts.CamConnectState;
            this.CameraID = prevSts.CameraID;
            this.CameraType = prevSts.CameraType;
            this.CameraUnitID = prevSts.CameraUnitID;
            this.CamMenuState = prevSts.CamMenuState;
            this.DefrosterState = prevSts.DefrosterState;
            this.DVRAlarmStatus = prevSts.DVRAlarmStatus;
            this.DVRConnectState = prevSts.DVRConnectState;
            this.DVRID = prevSts.DVRID;
            this.DVRListedState = prevSts.DVRListedState;
            this.DVRPlayStatus = prevSts.DVRPlayStatus;
            this.DVRRecordState = prevSts.DVRRecordState;
            this.DVRSearchStatus = prevSts.DVRSearchStatus;
            this.DVRSetupState = prevSts.DVRSetupState;
            this.DVRUnitID = prevSts.DVRUnitID;
            this.GroupSequenceID = prevSts.GroupSequenceID;
            this.GroupSequenceState = prevSts.GroupSequenceState;
            this.MonitorID = prevSts.MonitorID;
            this.MonitorState = prevSts.MonitorState;
            this.MonLockState = prevSts.MonLockState;
            this.OperatorID = prevSts.OperatorID;
            this.OperatorLevel = prevSts.OperatorLevel;
            this.OperatorState = prevSts.OperatorState;
            this.OSDCamera = prevSts.OSDCamera;
            this.OSDDateTime = prevSts.OSDDateTime;
            this.OSDGeneral = prevSts.OSDGeneral;
            this.OSDMonitor = prevSts.OSDMonitor;
            this.RequestID = prevSts.RequestID;
            this.RequestType = prevSts.RequestType;
            this.ServiceType = prevSts.ServiceType;
            this.TourSequenceArea = prevSts.TourSequenceArea;
            this.TourSequenceID = prevSts.TourSequenceID;
            this.TourSequenceState = prevSts.TourSequenceState;
            this.TourSeqUnitID = prevSts.TourSeqUnitID;
            this.UnitID = prevSts.UnitID;
            this.WiperState = prevSts.WiperState;
            this.NDRFlag = prevSts.NDRFlag;
        }

        /// <summary>
        /// Override Equalitiy operator
        /// </summary>
        /// <param name="obj">object to be compared with</param>
        /// <returns>true if two object is equal</returns>
        public override bool Equals(object obj)
        {
            // The exact-type check means an instance of a derived class is never equal to a base
            // instance, even with identical values, and it rejects any other type before the cast
            // below.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            // The check above ensures obj is exactly this type, so this cast cannot throw.
            Cu950MpuStatus _objectToBeCompared = (Cu950MpuStatus)obj;

            // Compares 43 properties, the 46 minus the three request and service fields, and stops
            // at the first mismatch in declaration order. A new property needs a decision about
            // whether it belongs here. If the new property is also mixed into GetHashCode, it must
            // be compared here as well, or equal objects could hash differently.
            return (this.ActiveAlarmState == _objectToBeCompared.ActiveAlarmState) &&
                   (this.AlarmID                == _objectToBeCompared.AlarmID              ) &&
                   (this.AlmActionID            == _objectToBeCompared.AlmActionID          ) &&
                   (this.AlmConnectState        == _objectToBeCompared.AlmConnectState      ) &&
                   (this.AlmControlState        == _objectToBeCompared.AlmControlState      ) &&
                   (this.AlmTriggerState        == _objectToBeCompared.AlmTriggerState      ) &&
                   (this.AreaNumber             == _objectToBeCompared.AreaNumber           ) &&
                   (this.Aux1State              == _objectToBeCompared.Aux1State            ) &&
                   (this.Aux2State              == _objectToBeCompared.Aux2State            ) &&
                   (this.CamConnectState        == _objectToBeCompared.CamConnectState      ) &&
                   (this.CameraID               == _objectToBeCompared.CameraID             ) &&
                   (this.CameraType             == _objectToBeCompared.CameraType           ) &&
                   (this.CameraUnitID           == _objectToBeCompared.CameraUnitID         ) &&
                   (this.CamMenuState           == _objectToBeCompared.CamMenuState         ) &&
                   (this.DefrosterState         == _objectToBeCompared.DefrosterState       ) &&
                   (this.DVRAlarmStatus         == _objectToBeCompared.DVRAlarmStatus       ) &&
                   (this.DVRConnectState        == _objectToBeCompared.DVRConnectState      ) &&
                   (this.DVRID                  == _objectToBeCompared.DVRID                ) &&
                   (this.DVRListedState         == _objectToBeCompared.DVRListedState       ) &&
                   (this.DVRPlayStatus          == _objectToBeCompared.DVRPlayStatus        ) &&
                   (this.DVRRecordState         == _objectToBeCompared.DVRRecordState       ) &&
                   (this.DVRSearchStatus        == _objectToBeCompared.DVRSearchStatus      ) &&
                   (this.DVRSetupState          == _objectToBeCompared.DVRSetupState        ) &&
                   (this.DVRUnitID              == _objectToBeCompared.DVRUnitID            ) &&
                   (this.GroupSequenceID        == _objectToBeCompared.GroupSequenceID      ) &&
                   (this.GroupSequenceState     == _objectToBeCompared.GroupSequenceState   ) &&
                   (this.MonitorID              == _objectToBeCompared.MonitorID            ) &&
                   (this.MonitorState           == _objectToBeCompared.MonitorState         ) &&
                   (this.MonLockState           == _objectToBeCompared.MonLockState         ) &&
                   (this.OperatorID             == _objectToBeCompared.OperatorID           ) &&
                   (this.OperatorLevel          == _objectToBeCompared.OperatorLevel        ) &&
                   (this.OperatorState          == _objectToBeCompared.OperatorState        ) &&
                   (this.OSDCamera              == _objectToBeCompared.OSDCamera            ) &&
                   (this.OSDDateTime            == _objectToBeCompared.OSDDateTime          ) &&
                   (this.OSDGeneral             == _objectToBeCompared.OSDGeneral           ) &&
                   (this.OSDMonitor             == _objectToBeCompared.OSDMonitor           ) &&
                   (this.TourSequenceArea       == _objectToBeCompared.TourSequenceArea     ) &&
                   (this.TourSequenceID         == _objectToBeCompared.TourSequenceID       ) &&
                   (this.TourSequenceState      == _objectToBeCompared.TourSequenceState    ) &&
                   (this.TourSeqUnitID          == _objectToBeCompared.TourSeqUnitID        ) &&
                   (this.UnitID                 == _objectToBeCompared.UnitID               ) &&
                   (this.WiperState             == _objectToBeCompared.WiperState           ) &&
                   (this.NDRFlag                == _objectToBeCompared.NDRFlag               );
        }
        /// <summary>
        /// Override operator
        /// </summary>
        /// <returns>hash code</returns>
        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-add wrap on int overflow instead of throwing, even
            // if the build turns on checked arithmetic. With all six fields zero, the result is 17
            // times 31 to the sixth power, 15087562577, which wraps to -2092306607.
            unchecked
            {
                int hash = 17;
                // Each step multiplies the running value by 31 and adds the next field. Short
                // fields widen to int keeping their sign, so a UnitID of -1 subtracts one. For
                // example, UnitID 2 gives 17 * 31 + 2 = 529 before MonitorID is mixed in.
                hash = hash * 31 + this.UnitID;
                hash = hash * 31 + this.MonitorID;
                hash = hash * 31 + this.CameraID;
                hash = hash * 31 + this.AlarmID;
                hash = hash * 31 + this.OperatorID;
                hash = hash * 31 + this.DVRID;
                // Only six identifier fields feed the hash, and Equals compares all of them, so
                // equal statuses always hash alike. Statuses that differ only in state flags share
                // a hash and are told apart by Equals.
                return hash;
            }
        }
    }
    /// <summary>
    /// MPU error structure that represents a error of MPU
    /// </summary>
    public class Cu950MpuError
    {
        /// <summary>
        /// Three plain integers that pair an error code with the ID and type of the request it
        /// belongs to.
        /// </summary>
        public int ErrorCode { get; set; }
        public int RequestID { get; set; }
        public int RequestType { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public Cu950MpuError()
        {
            // The parameterless constructor sets -1 in all three fields rather than leaving them
            // at the int default of 0.
            this.ErrorCode = -1;
            this.RequestID = -1;
            this.RequestType = -1;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iErrorCode">Error code</param>
        /// <param name="iRequestID">Request ID</param>
        /// <param name="iRequestType">Request type</param>
        public Cu950MpuError(int iErrorCode, int iRequestID, int iRequestType)
        {
            // Stores the values as given with no range check, so any int is accepted, including
            // -1, which is also the parameterless constructor's value.
            this.ErrorCode = iErrorCode;
            this.RequestID = iRequestID;
            this.RequestType = iRequestType;
        }
    }
}
