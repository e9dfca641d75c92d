/*
 * Maps the JSON messages exchanged with the server to and from objects through a data contract
 * serializer. Every message has a REQUESTRESPONSE root holding a REQUEST and a RESPONSE, and each
 * of those splits into a HEADER and a CONTENTS part. The generic wrappers take the contents
 * classes for each use case as type arguments, so one set of envelope classes carries every
 * request and response body. The ResSpecific variants add a typed RESPONSE SPECIFIC object to the
 * response header. Each DataMember Name is the exact JSON key, and Order sets the order in which
 * keys are written.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ServerAPIConnector
{
        /*
         서버 연결에서 Json구조 파싱하기 위한 C# Class 구성
         class구성은 Json 구조에서 아래 기준을 따라 생성
         Json 구조에서 "KEY":"VALUE" 또는 "KEY":{HASHTABLE}인 경우 객체 멤버로 정의
         Json 구조에서 "KEY":[ARRAY] 형식인 경우 Generic 리스트로 멤버 정의
         KEY:VALUE변수는 VALUE타입으로 선언
         {HASHTABLE}의 경우 하위 구조정의를 위한 class를 선언
         VALUE타입은 타 상황에 따를 수 도 있겠으나 대부분 string으로 처리
        */



    /* 최종 jsondata 변수 class정의*/
    [DataContract()]
    class JsonData<T1, T2>
    {
        /// <summary>
        /// T1 is the request CONTENTS type and T2 the response CONTENTS type. For example,
        /// JsonData&lt;UC01ReqContents, UC01ResContents&gt; writes UC_ID, FIN and the other UC01
        /// fields under REQUEST &gt; CONTENTS, and maps EDATA under RESPONSE &gt; CONTENTS.
        /// </summary>
        [DataMember(Name = "REQUESTRESPONSE", Order = 0)]
        internal RequestResponse<T1, T2> requestresponse { set; get; }
    }

    /* 파싱할 json Specific결과 Data정의*/
    [DataContract()]
    class JsonDataResSpecific<T1,T2,T3>
    {
        /// <summary>
        /// This uses the same root key as JsonData, but the response side is a ResponseSpecific. T1
        /// is the request contents, T2 the type of HEADER &gt; RESPONSE SPECIFIC, and T3 the
        /// response contents, as in JsonDataResSpecific&lt;GetCodingDataReqContents,
        /// CodingDataSpecific, GetCodingDataResContents&gt;.
        /// </summary>
        [DataMember(Name = "REQUESTRESPONSE", Order = 0)]
        internal RequestResponseResSpecific<T1, T2, T3> requestresponse { set; get; }
    }

    /*REQUESTRESPONSE 하위 구조 정의*/
    [DataContract()]
    class RequestResponse<T1, T2>
    {
        /// <summary>
        /// The type argument is passed down so that REQUEST &gt; CONTENTS takes the contents class
        /// the caller chose.
        /// </summary>
        [DataMember(Name = "REQUEST", Order = 0)]
        internal Request<T1> request { set; get; }

        /// <summary>
        /// The request and the response sit under the same root, so one object can hold the sent
        /// request beside the server's answer.
        /// </summary>
        [DataMember(Name = "RESPONSE", Order = 1)]
        internal Response<T2> response { set; get; }
    }

    /*,RESPONSE SPECIFIC 이 있는 REQUESTRESPONSE 하위 구조 정의*/
    [DataContract()]
    class RequestResponseResSpecific<T1, T2, T3>
    {
        [DataMember(Name = "REQUEST", Order = 0)]
        internal Request<T1> request { set; get; }

        /// <summary>
        /// The property name differs from the one in RequestResponse, but the JSON key is still
        /// RESPONSE. Only the shape of its HEADER changes, through T2.
        /// </summary>
        [DataMember(Name = "RESPONSE", Order = 1)]
        internal ResponseSpecific<T2, T3> responsespecific { set; get; }
    }

    /*REQUEST 하위 구조 정의*/
    /*REQUEST > REQ_ID, REQ_ID_SERV 구조는 서버로부터 수신한 변수를 재활용하기 때문에 ResHeader의 Reqid사용*/
    [DataContract()]
    class Request<T>
    {
        /// <summary>
        /// Every request type shares this header layout; only CONTENTS varies with T.
        /// </summary>
        [DataMember(Name = "HEADER", Order = 0)]
        internal ReqHeader reqheader { set; get; }

        /// <summary>
        /// This is written under CONTENTS with whatever fields type T declares, so the contents
        /// class alone decides which body keys appear.
        /// </summary>
        [DataMember(Name = "CONTENTS", Order = 1)]
        internal T reqcontents { set; get; }

    }

    /*HEADER 하위 구조 정의*/
    [DataContract()]
    class ReqHeader
    {
        [DataMember(Name = "REQ_TO", Order = 0)]
        internal string reqto { set; get; }
        [DataMember(Name = "REQ_ID", Order = 1)]
        internal string reqid { set; get; }
        /// <summary>
        /// This is a nested object, not a string, and it is written as
        /// {"PC_SERIAL_ID":...,"REQUEST_TYPE":...}.
        /// </summary>
        [DataMember(Name = "REQ_SYSTEM_SPECIFIC", Order = 2)]
        internal ReqSystemSpecific reqsystemspecific { set; get; }
        /// <summary>
        /// ERRORS is an object that wraps an ERROR array rather than an array itself, the same
        /// layout as ResErrors in the response header.
        /// </summary>
        [DataMember(Name = "ERRORS", Order = 3)]
        internal ReqErrors reqerrors { set; get; }

    }

    /*HEADER 하위 구조인 REQ_SYSTEM_SPECIFIC 하위 구조 정의*/
    [DataContract()]
    class ReqSystemSpecific
    {
        [DataMember(Name = "PC_SERIAL_ID", Order = 0)]
        internal string pcserialid { set; get; }

        [DataMember(Name = "REQUEST_TYPE", Order = 1)]
        internal string requesttype { set; get; }

    }

    /*HEADER 하위 구조인 ERRORS 하위 구조 정의*/
    [DataContract()]
    class ReqErrors
    {
        /// <summary>
        /// The List maps to the JSON array under ERROR. ReqError has no data members, so each
        /// element is written as an empty object, and no keys inside incoming elements are mapped.
        /// </summary>
        [DataMember(Name = "ERROR", Order = 0)]
        internal List<ReqError> reqerror { set; get; }
    }

    /*HEADER 하위 구조인 ERRORS, ERROR하위 구조를 정의 없는 것으로 판단되어 추가정의 사용하지 않음*/
    [DataContract()]
    class ReqError
    {

    }

    /*CONTENTS, UC01~05, UC19 하위 구조 정의*/
    /*CONTENTS 하위에 "XXX_ID":"AXXX" 이렇게 구성 할 경우 "UC_ID"로 정의
     *("M":"AXXX", "IMT":"2000") 등도 포함
    */
    /*하단의 UCXXReqContents는 각 UC 메시지 규격서에 맞춰 정의*/

    [DataContract()]
    class UC01ReqContents
    {
        /// <summary>
        /// In UC01 to UC05 and UC19, UC_ID and FIN come first and APP_NAME comes last by Order.
        /// Only the fields in between differ per use case.
        /// </summary>
        [DataMember(Name = "UC_ID", Order = 0)]
        internal string ucid { set; get; }
        [DataMember(Name = "FIN", Order = 1)]
        internal string fin { set; get; }
        [DataMember(Name = "SnrKey", Order = 2)]
        internal string snrkey { set; get; }
        [DataMember(Name = "ASnrKey", Order = 3)]
        internal string asnrkey { set; get; }
        [DataMember(Name = "KID", Order = 4)]
        internal string kid { set; get; }
        [DataMember(Name = "APP_NAME", Order = 5)]
        internal string appName { set; get; }
    }
    [DataContract()]
    class UC02ReqContents
    {
        [DataMember(Name = "UC_ID", Order = 0)]
        internal string ucid { set; get; }
        [DataMember(Name = "FIN", Order = 1)]
        internal string fin { set; get; }
        [DataMember(Name = "SnrComp", Order = 2)]
        internal string snrcomp { set; get; }
        [DataMember(Name = "ASnrComp", Order = 3)]
        internal string asnrcomp { set; get; }
        [DataMember(Name = "AdrComp", Order = 4)]
        internal string adrcomp { set; get; }
        [DataMember(Name = "APP_NAME", Order = 5)]
        internal string appName { set; get; }
    }
    [DataContract()]
    class UC03ReqContents
    {
        [DataMember(Name = "UC_ID", Order = 0)]
        internal string ucid { set; get; }
        [DataMember(Name = "FIN", Order = 1)]
        internal string fin { set; get; }
        [DataMember(Name = "SnrEzs", Order = 2)]
        internal string snrezs { set; get; }
        [DataMember(Name = "ASnrEzs", Order = 3)]
        internal string asnrezs { set; get; }
        [DataMember(Name = "EZSStatus", Order = 4)]
        internal string ezsstatus { set; get; }
        [DataMember(Name = "APP_NAME", Order = 5)]
        internal string appName { set; get; }
    }
    [DataContract()]
    class UC04ReqContents
    {
        [DataMember(Name = "UC_ID", Order = 0)]
        internal string ucid { set; get; }
        [DataMember(Name = "FIN", Order = 1)]
        internal string fin { set; get; }
        [DataMember(Name = "EnDisKidsMask", Order = 2)]
        internal string endiskidsmask { set; get; }
        [DataMember(Name = "EnDisKidsAct", Order = 3)]
        internal string endiskidsact { set; get; }
        [DataMember(Name = "APP_NAME", Order = 4)]
        internal string appName { set; get; }
    }
    [DataContract()]
    class UC05ReqContents
    {
        [DataMember(Name = "UC_ID", Order = 0)]
        internal string ucid { set; get; }
        [DataMember(Name = "FIN", Order = 1)]
        internal string fin { set; get; }
        [DataMember(Name = "ResultGardataEnc", Order = 2)]
        internal string resultgardataenc { set; get; }
        [DataMember(Name = "APP_NAME", Order = 3)]
        internal string appName { set; get; }
    }
    [DataContract()]
    class UC19ReqContents
    { 
        /// <summary>
        /// UC19 sends only the three common fields. Its answer is the TRACK list in
        /// UC19ResContents.
        /// </summary>
        [DataMember(Name = "UC_ID", Order = 0)]
        internal string ucid { set; get; }
        [DataMember(Name = "FIN", Order = 1)]
        internal string fin { set; get; }
        [DataMember(Name = "APP_NAME", Order = 2)]
        internal string appName { set; get; }
    }
    [DataContract()]
    class GetKeyReqContents
    {
        /// <summary>
        /// Every field here, SeedSize included, is a string, so any numeric value is written as a
        /// JSON string and the caller converts it.
        /// </summary>
        [DataMember(Name = "VIN", Order = 0)]
        internal string vin { set; get; }
        [DataMember(Name = "UnlockingDllName", Order = 1)]
        internal string unlockingdllname { set; get; }
        [DataMember(Name = "FunctionalalityName", Order = 2)]
        internal string functionalalityname { set; get; }
        [DataMember(Name = "ECUID", Order = 3)]
        internal string ecuid { set; get; }
        [DataMember(Name = "UniqueIdentifier", Order = 4)]
        internal string uniqueidentifier { set; get; }
        [DataMember(Name = "FamilyID", Order = 5)]
        internal string familyid { set; get; }
        [DataMember(Name = "SEED", Order = 6)]
        internal string seed { set; get; }
        [DataMember(Name = "SeedSize", Order = 7)]
        internal string seedsize { set; get; }
        [DataMember(Name = "MaskKey", Order = 8)]
        internal string maskkey { set; get; }
        [DataMember(Name = "AdditionalData", Order = 9)]
        internal string additionaldata { set; get; }
        [DataMember(Name = "CRC", Order = 10)]
        internal string crc { set; get; }
        [DataMember(Name = "MIDCode", Order = 11)]
        internal string midcode { set; get; }
        [DataMember(Name = "APP_NAME", Order = 12)]
        internal string appName { set; get; }
    }
    [DataContract()]
    class GetCodingDataReqContents
    {
        [DataMember(Name = "VIN", Order = 0)]
        internal string vin { get; set; }
        [DataMember(Name = "SW_PARTS_NO", Order = 1)]
        internal string swpartsno { get; set; }
        [DataMember(Name = "APP_NAME", Order = 2)]
        internal string appName { get; set; }
    }
    /*인증확인 요청 변수 정의*/
    [DataContract()]
    class IMTAuthCheckReqContents
    {
        [DataMember(Name = "VERIFICATION_NO", Order = 0)]
        internal string verificationNo { get; set; }

        [DataMember(Name = "SEC_CARD_A_NO", Order = 1)]
        internal string secCardANo { get; set; }

        [DataMember(Name = "VIN", Order = 2)]
        internal string vin { get; set; }
        [DataMember(Name = "APP_NAME", Order = 3)]
        internal string appName { get; set; }
    }

    /*작업결과 요청 변수 정의*/
    [DataContract()]
    class TransactionResultReqContents
    {
        /// <summary>
        /// Unlike the UC bodies, this contents object has no flat fields; everything sits one level
        /// down under OPERATIONINFO.
        /// </summary>
        [DataMember(Name = "OPERATIONINFO", Order = 0)]
        internal OperationInfo operationInfo { get; set; }
    }
    [DataContract()]
    class OperationInfo
    {
        [DataMember(Name = "REQ_ID_SERV", Order = 0)]
        internal string ReqIdService { get; set; }
        [DataMember(Name = "PRO_REQUEST_TYPE", Order = 1)]
        internal string ReqProcessType { get; set; }
        [DataMember(Name = "VIN", Order = 2)]
        internal string ReqVIN { get; set; }
        /// <summary>
        /// RCODE and REASCODE use the same key names as ResError, so a result report can carry a
        /// server error's two codes field for field.
        /// </summary>
        [DataMember(Name = "RCODE", Order = 3)]
        internal string ReqRCODE { get; set; }
        [DataMember(Name = "REASCODE", Order = 4)]
        internal string ReqREASCODE { get; set; }
        [DataMember(Name = "RESULTDETAILS", Order = 5)]
        internal string ReqResultDetails { get; set; }
    }
    /*요청 메시지 정의 class 종료*/

    /*응답 메시지 정의 class 시작*/

    /*RESPONSE 하위 구조 정의*/
    [DataContract()]
    class Response<T>
    {
        /// <summary>
        /// This response uses the plain ResHeader, which holds only RESP ID and ERRORS and has no
        /// RESPONSE SPECIFIC block.
        /// </summary>
        [DataMember(Name = "HEADER", Order = 0)]
        internal ResHeader resheader { set; get; }
        [DataMember(Name = "CONTENTS", Order = 1)]
        internal T rescontents { get; set; }

    }

    /*RESPONSE > RESPONSE SPECIFIC 하위 구조 정의*/
    [DataContract()]
    class ResponseSpecific<T1,T2>
    {
        /// <summary>
        /// The header type is generic here so that RESPONSE SPECIFIC can hold an object for the use
        /// case, such as CodingDataSpecific.
        /// </summary>
        [DataMember(Name = "HEADER", Order = 0)]
        internal ResHeaderSpecific<T1> resheaderspecific { set; get; }
        [DataMember(Name = "CONTENTS", Order = 1)]
        internal T2 rescontents { get; set; }

    }

    /*RESPONSE > HEADER 하위 구조 정의*/
    [DataContract()]
    class ResHeader
    {
        /// <summary>
        /// The JSON key RESP ID contains a space and must match exactly. Unlike request keys such
        /// as REQ_ID, it uses no underscore.
        /// </summary>
        [DataMember(Name = "RESP ID", Order = 0)]
        internal string respid { get; set; }
        [DataMember(Name = "ERRORS", Order = 1)]
        internal ResErrors reserrors { get; set; }

    }

    /*RESPONSE > HEADER 하위 구조 정의- Specific*/
    [DataContract()]
    class ResHeaderSpecific<T>
    {
        [DataMember(Name = "RESP ID", Order = 0)]
        internal string respid { get; set; }
        /// <summary>
        /// Order places this block between RESP ID and ERRORS, so on output it is written second.
        /// </summary>
        [DataMember(Name = "RESPONSE SPECIFIC", Order = 1)]
        internal T resspecific { get; set; }
        [DataMember(Name = "ERRORS", Order = 2)]
        internal ResErrors reserrors { get; set; }

    }

    /*RESPONSE > HEADER > RESPONSE SPECIFIC 하위 구조 정의*/
    [DataContract()]
    class CodingDataSpecific
    {
        /// <summary>
        /// All coding-data header fields, VERSION_NO and GENERATED_DATE included, are kept as
        /// strings with no parsing or format check here.
        /// </summary>
        [DataMember(Name = "END_ITEM_TRACKING_NO", Order = 0)]
        internal string enditemtrackingno { get; set; }
        [DataMember(Name = "VIN", Order = 1)]
        internal string vin { get; set; }
        [DataMember(Name = "VERSION_NO", Order = 2)]
        internal string versionno { get; set; }
        [DataMember(Name = "GENERATED_DATE", Order = 3)]
        internal string generateddate { get; set; }
        [DataMember(Name = "DM_TRACK_NO", Order = 4)]
        internal string dmtrackno { get; set; }

    }

    /*RESPONSE > HEADER > ERRORS 하위 구조 정의*/
    [DataContract()]
    class ResErrors
    {
        /// <summary>
        /// Errors come back as a list. An empty ERROR array yields an empty list, and an absent one
        /// leaves the property null, so readers check for both before indexing.
        /// </summary>
        [DataMember(Name = "ERROR", Order = 0)]
        internal List<ResError> reserror { set; get; }
    }

    /*RESPONSE > HEADER > ERRORS > ERROR 하위 구조 정의*/
    [DataContract()]
    class ResError
    {
        [DataMember(Name = "RCODE", Order = 0)]
        internal string rcode { get; set; }
        [DataMember(Name = "REASCODE", Order = 1)]
        internal string reascode { get; set; }
    }

    /*CONTENTS하위 정의 (UC 종류 별 틀림)*/

    /*CONTENTS > EDATA 하위 구조 정의*/
    [DataContract()]
    class UC01ResContents
    {
        /// <summary>
        /// Each single-value response class wraps one string under its own key; UC01, for example,
        /// reads EDATA from RESPONSE &gt; CONTENTS.
        /// </summary>
        [DataMember(Name = "EDATA", Order = 0)]
        internal string edata { get; set; }
    }

    /*CONTENTS > COMPDATA 하위 구조 정의*/
    [DataContract()]
    class UC02ResContents
    {
        /// <summary>
        /// The property name does not match the key; only the DataMember Name COMPDATA decides what
        /// is read and written.
        /// </summary>
        [DataMember(Name = "COMPDATA", Order = 0)]
        internal string compezsdata { get; set; }
    }

    /*CONTENTS > SRVFVAL 하위 구조 정의*/
    [DataContract()]
    class UC03ResContents
    {
        [DataMember(Name = "SRVFVAL", Order = 0)]
        internal string srvfval { get; set; }
    }

    /*CONTENTS > EnDisKids 하위 구조 정의*/
    [DataContract()]
    class UC04ResContents
    {
        [DataMember(Name = "EnDisKids", Order = 0)]
        internal string endiskids { get; set; }
    }

    [DataContract()]
    class UC05ResContents
    {
        [DataMember(Name = "ResultGardataDec", Order = 0)]
        internal string resultgardatadec { get; set; }
    }

    [DataContract()]
    class UC19ResContents
    {
        /// <summary>
        /// TRACK is a JSON array, so it maps to a List with one Track object per array element.
        /// </summary>
        [DataMember(Name = "TRACK", Order = 0)]
        internal List<Track> tracklist { get; set; }
    }



    /*CONTENTS > TRACK 하위 구조 정의*/
    [DataContract()]
    class Track
    {
        [DataMember(Name = "NOKID", Order = 0)]
        internal string nokid { get; set; }
        [DataMember(Name = "LockKZ", Order = 1)]
        internal string lockkz { get; set; }
        [DataMember(Name = "SonderKZ", Order = 2)]
        internal string sonderkz { get; set; }
        [DataMember(Name = "ArtKID", Order = 3)]
        internal string artkid { get; set; }
        [DataMember(Name = "AdseKZ", Order = 4)]
        internal string adsekz { get; set; }
        [DataMember(Name = "MietKZ", Order = 5)]
        internal string mietkz { get; set; }
    }

    [DataContract()]
    class GetKeyResContents
    {
        /// <summary>
        /// KEY, KEYSize and ApplikeyCount are all strings, so the caller parses sizes and counts
        /// before using them as numbers.
        /// </summary>
        [DataMember(Name = "KEY", Order = 0)]
        internal string key { get; set; }
        [DataMember(Name = "KEYSize", Order = 1)]
        internal string keysize { get; set; }
        [DataMember(Name = "ApplikeyCount", Order = 2)]
        internal string applikeycount { get; set; }
    }

    /// <summary>
    /// This class has no data members, so an empty CONTENTS object maps to it, and any keys the
    /// server puts inside are not mapped to anything.
    /// </summary>
    [DataContract()]
    class IMTAuthCheckResContents
    {
    }
    /// <summary>
    /// Like IMTAuthCheckResContents, this class declares no members, so the outcome of the call is
    /// read from the header's ERRORS list.
    /// </summary>
    [DataContract()]
    class TransactionResultResContents
    {
    }

    [DataContract()]
    class GetCodingDataResContents
    {
        /// <summary>
        /// The coding data nests two levels deep, as CONTENTS &gt; CDG_OUTPUT_DATA &gt;
        /// VEHICLE_DATA and ECU_DATA.
        /// </summary>
        [DataMember(Name = "CDG_OUTPUT_DATA", Order = 0)]
        internal CdgOutputData cdgoutputdata { get; set; }
    }
    [DataContract()]
    class CdgOutputData
    {
        [DataMember(Name = "VEHICLE_DATA", Order = 0)]
        internal VehicleData vehicledata { get; set; }
        [DataMember(Name = "ECU_DATA", Order = 1)]
        internal EcuData ecudata { get; set; }
    }

}
