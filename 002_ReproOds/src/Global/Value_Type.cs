/*
 * Names integer limits for engine speed, throttle, voltage and response values, in a basic range
 * and a wider advanced range. Several names share one value, so turning a value back into a name
 * can give any of them.
 */
namespace Global
{
    public enum Value_Type
    {
        //엔진 : 1400 ~ 4000 rpm
        //Throttle : 0 ~ 108 %
        //Voltage : 0 ~ 5 V
        //응답시간 : 0 ~ 2000 mS

        //엔진
        ENGINE_MAX = 4000,
        ENGINE_MIN = 1400,
        THROTTLE_MAX = 108,
        THROTTLE_MIN = 0,
        SPEED_MAX = 4000,
        /// <summary>
        /// Sits below SPEED_MAX, at 3600 against 4000, so it narrows the top of the same speed
        /// range.
        /// </summary>
        LOADON_SPEED_SWOFF_MAX = 3600,
        SPEED_MIN = 1400,
        VOLTAGE_MAX = 5,
        VOLTAGE_MIN = 0,
        RESPONSE_MAX = 2000,
        RESPONSE_MIN = 0,

        //======================//

        ADVANCED_ENGINE_MAX = 65535, //0xFFFF,
        ADVANCED_ENGINE_MIN = 0,     //0x0000,
        /// <summary>
        /// The advanced maxima fill unsigned integer widths: 65535 is 2^16−1 and 255 is 2^8−1.
        /// </summary>
        ADVANCED_THROTTLE_MAX = 255, //0xFF,
        ADVANCED_THROTTLE_MIN = 0,   //0x00,
        ADVANCED_SPEED_MAX = 65535,  //0xFFFF,
        ADVANCED_SPEED_MIN = 0,      //0x0000,

        ADVANCED_VOLTAGE_MAX = 5,    //5V,
        ADVANCED_VOLTAGE_MIN = 0,    //0V,
        ADVANCED_RESPONSE_MAX = 65535, //0xFFFF,
        ADVANCED_RESPONSE_MIN = 0x000,
    }
}
