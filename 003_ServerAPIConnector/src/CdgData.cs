using System.Runtime.Serialization;

namespace ServerAPIConnector
{
    /* CDG_OUTPUT_DATA의 VEHICLE_DATA, ECU_DATA 정의 (읽는 멤버 없음)*/
    [DataContract()]
    class VehicleData
    {
    }
    [DataContract()]
    class EcuData
    {
    }
}
