/*
 * Static helpers that parse hex text into CAN IDs, LIN IDs and config values. They also pack and
 * unpack 16-, 32- and 64-bit integers to and from byte arrays under a byte-order flag, and convert
 * between byte arrays and hex, decimal, ASCII and IP text. Most methods catch their own
 * exceptions, write the message to Trace and report failure through false, null, 0 or an empty
 * string. The ref parsers keep the caller's previous value on any failure. The 64-bit pair is
 * built on the 32-bit pair, and the writers take value halves from Tool.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Net;
using System.Windows.Forms;
using LibTool;

namespace LibConv {
    public class ConvData {
        /// <summary>
        /// 文字列から指定文字を検索しそれ以降の文字列を返す。
        /// </summary>
        /// <param name="strTarget">対象文字列</param>
        /// <param name="cFind">検索文字</param>
        /// <param name="nOff">取得オフセット</param>
        /// <param name="bDirect">true:検索方向　前</param>
        /// <returns>検索以降の文字列</returns>
        public static string GetSubString(string strTarget, char cFind, int nOff, bool bDirect) {
            string ret = null;
            int nIndex = 0;
            try {
                //検索方向
                if (bDirect) {
                    nIndex = strTarget.IndexOf(cFind);  //前
                } else {
                    nIndex = strTarget.LastIndexOf(cFind);  //後
                }

                // A missing character leaves ret null, and an nOff that runs past the end makes
                // Substring throw, which is logged and also gives null. Example: "a.b.c" with '.'
                // and nOff 1 gives "b.c" searching forward (index 1) and "c" searching backward
                // (index 3); nOff 0 keeps the found character.
                if (nIndex > -1) {
                    ret = strTarget.Substring(nIndex + nOff);
                }
            } catch (Exception e) {
                Trace.WriteLine(e.Message);
            }
            return ret;

        }
        /// <summary>
        /// 文字列から指定文字を検索して、その文字までの文字列を返す。
        /// </summary>
        /// <param name="strTarget">対象文字列</param>
        /// <param name="cFind">検索文字</param>
        /// <param name="bDirect">true:検索方向　前</param>
        /// <returns>検索文字まで文字列</returns>
        public static string GetSubString(string strTarget, char cFind, bool bDirect) {
            string ret = null;
            int nIndex = 0;
            try {
                //検索方向
                if (bDirect) {
                    nIndex = strTarget.IndexOf(cFind);  //前
                } else {
                    nIndex = strTarget.LastIndexOf(cFind);  //後
                }

                if (nIndex > -1) {
                    // The found character itself is left out. Example: "a.b.c" with '.' gives "a"
                    // searching forward and "a.b" searching backward; a null string or a missing
                    // character gives null.
                    ret = strTarget.Substring(0, nIndex);
                }
            } catch (Exception e) {
                Trace.WriteLine(e.Message);
            }
            return ret;

        }
        /// <summary>
        /// CAN-ID 文字列から Hex
        /// </summary>
        /// <param name="strPrevId"></param>
        /// <param name="nAfterId">返しrefは"前の値"の保持につかう</param>
        /// <returns></returns>
        public static bool ConvCanId(string strPrevId, ref uint nAfterId, byte byExt) {
            // bak keeps the caller's value so every failure path can put it back; the ref argument
            // keeps a new value only when parsing and the range check both pass.
            uint bak =nAfterId;
            try {

                nAfterId = Convert.ToUInt32(strPrevId, 16);
                // byExt 1 allows up to 0x1FFFFFFF (29 bits), and any other byExt value allows up
                // to 0x7FF (11 bits). Example: "800" parses to 0x800, which passes with byExt 1
                // but is refused with byExt 0.
                if (1 == byExt) {
                    if (0x1fffffff < nAfterId) {
                        nAfterId = bak;    //破棄
                        return false;
                    }
                } else {
                    if (0x07ff < nAfterId) {
                        nAfterId = bak;    //破棄
                        return false;
                    }
                }

            } catch (Exception e) {
                // Non-hex text or a value too large for uint lands here, and the previous ID is
                // restored just as for an out-of-range value.
                Trace.WriteLine(e.ToString());
                nAfterId = bak;    //破棄
                return false;
            }
            return true;
        }
        /// <summary>
        /// LIN-ID 文字列から Hex
        /// </summary>
        /// <param name="strPrevId"></param>
        /// <param name="byAfterId">返しrefは"前の値"の保持につかう</param>
        /// <returns></returns>
        public static bool ConvLinId(string strPrevId, ref byte byAfterId) {
           byte bak =byAfterId ;
            try {
                // Text beyond one byte throws before the range check. "40" parses to 0x40, one
                // past the 0x3F limit, so the old ID is restored and false is returned.
                byAfterId = Convert.ToByte(strPrevId, 16);
                //範囲 0-3f
                if (0x3f < byAfterId) {
                    byAfterId = bak ;    //破棄
                    return false;
                }

            } catch (Exception e) {
                Trace.WriteLine(e.ToString());
                byAfterId = bak;    //破棄
                return false;
            }
            return true;
        }
        /// <summary>
        /// コンフィグデータ文字列の
        /// バイトデータ列への変換
        /// </summary>
        /// <param name="strData"></param>
        /// <param name="byAfterData">返しrefは"前の値"の保持につかう</param>
        /// <returns></returns>
        public static bool StrToHex(string strData, ref byte byAfterData) {
           byte bak =byAfterData ;
            try {
                // Unlike ConvCanId and ConvLinId there is no range check, so any text that parses
                // to 0x00 through 0xFF is accepted.
                byAfterData = Convert.ToByte(strData, 16);
            } catch (Exception e) {
                Trace.WriteLine(e.ToString());
                byAfterData = bak;    //破棄
                return false;
            }
            return true;
        }
        /// <summary>
        /// 数値の値をBcdへ変換する
        /// </summary>
        /// <param name="byData"></param>
        /// <returns></returns>
        public static byte ToBcd(byte byData) {
            byte ret = 0;

            try {
                // The decimal digits of the value are reread as hex digits, so 45 becomes 0x45.
                // From 100 upward the text has three digits, e.g. 150 gives 0x150, which does not
                // fit a byte; the throw is logged and 0 is returned.
                ret = Convert.ToByte(byData.ToString(), 16);
            } catch (Exception e) {
                Trace.WriteLine(e.Message);
            }

            return ret;

        }
        /// <summary>
        /// コンフィグデータ文字列の
        /// バイトデータ列への変換
        /// </summary>
        /// <param name="strData"></param>
        /// <param name="usAfterData">返しrefは"前の値"の保持につかう</param>
        /// <returns></returns>
        public static bool StrToHex(string strData, ref ushort usAfterData) {
            ushort bak = usAfterData;
            try {
                // Same pattern as the byte overload, but it accepts up to four hex digits (0x0000
                // through 0xFFFF).
                usAfterData = Convert.ToUInt16(strData,16);
            } catch (Exception e) {
                Trace.WriteLine(e.ToString());
                usAfterData = bak;    //破棄
                return false;
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nOffset"></param>
        /// <param name="bOrder">true :Little Endian
        ///                      false:Big Endian</param>
        /// <returns></returns>
        public static ushort ByteToShort(byte[] byData, int nOffset, bool bOrder) {
            ushort ret = 0;

            //Little
            if (bOrder) {
                // With bOrder true the byte at nOffset becomes the high byte, so {0x12, 0x34}
                // gives 0x1234; with false the same bytes give 0x3412. There is no handler here,
                // so an nOffset at the last index or beyond throws to the caller.
                ret |= (ushort)(byData[nOffset + 0] << 8);
                ret |= (byData[nOffset + 1]);
            } else {
                ret |= (ushort)(byData[nOffset + 1] << 8);
                ret |= (byData[nOffset + 0]);
            }

            return ret;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="usData"></param>
        /// <param name="bOrder">true :Little Endian
        ///                      false:Big Endian</param>
        /// <returns></returns>
        public static byte[] ShortToByte(ushort usData, bool bOrder) {
            byte[] ret = null;
            try {
                ret = new byte[2];

                //Little
                if (bOrder) {
                    // The layout mirrors ByteToShort: for true Tool.HiByte is stored at index 0,
                    // for false Tool.LoByte is.
                    ret[0] = Tool.HiByte(usData);
                    ret[1] = Tool.LoByte(usData);
                } else {
                    ret[1] = Tool.HiByte(usData); 
                    ret[0] = Tool.LoByte(usData);
                }

            } catch (Exception e) {
                Trace.WriteLine(e.Message);
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nOffset"></param>
        /// <param name="bOrder">true :Little Endian
        ///                      false:Big Endian</param>
        /// <returns></returns>
        public static uint ByteToInt(byte[] byData, int nOffset, bool bOrder) {
            //エンディアン-Little  

            uint ret = 0;
            try {
                // With bOrder true byData[nOffset] is the most significant byte, so {0x01, 0x02,
                // 0x03, 0x04} gives 0x01020304 and false gives 0x04030201. Fewer than four bytes
                // from nOffset throws, is logged and gives 0, so a result of 0 may also mean the
                // read failed.
                if (bOrder) {
                    ret |= (uint)(byData[nOffset+0] << 24);
                    ret |= (uint)(byData[nOffset+1] << 16);
                    ret |= (uint)(byData[nOffset+2] << 8);
                    ret |= byData[nOffset+3];
                } else {
                    ret |= (uint)(byData[nOffset + 3] << 24);
                    ret |= (uint)(byData[nOffset + 2] << 16);
                    ret |= (uint)(byData[nOffset + 1] << 8);
                    ret |= byData[ nOffset +0];
                }

            } catch(Exception e) {
                Trace.WriteLine(e.Message);
                ret = 0;
            }
            return ret;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="nData"></param>
        /// <param name="bOrder">true :Little Endian
        ///                      false:Big Endian</param>
        /// <returns></returns>
        public static byte[] IntToByte(uint nData, bool bOrder) {
            byte[] ret = null;
            try {
                ret = new byte[4];

                //Little
                if (bOrder) {
                    // For true the bytes of Tool.HiWord come first, Tool.HiByte before
                    // Tool.LoByte, mirroring ByteToInt; for false the same four bytes are written
                    // in reverse index order.
                    ret[0] = Tool.HiByte(Tool.HiWord(nData));
                    ret[1] = Tool.LoByte(Tool.HiWord(nData));
                    ret[2] = Tool.HiByte(Tool.LoWord(nData));
                    ret[3] = Tool.LoByte(Tool.LoWord(nData));
                } else {
                    ret[3] = Tool.HiByte(Tool.HiWord(nData));
                    ret[2] = Tool.LoByte(Tool.HiWord(nData));
                    ret[1] = Tool.HiByte(Tool.LoWord(nData));
                    ret[0] = Tool.LoByte(Tool.LoWord(nData));
                }

            } catch (Exception e) {
                Trace.WriteLine(e.Message);
                ret = null;
            }
            return ret;
        }
        /// <summary>
        /// 64ビット変換
        /// 
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nOffset"></param>
        /// <param name="bOrder">true :Little Endian
        ///                      false:Big Endian</param>
        /// <returns></returns>
        public static ulong ByteToInt64(byte[] byData, int nOffset, bool bOrder) {
            ulong ret = 0;

            uint uHigh, uLow;
            uHigh = uLow = 0;
           
            //Little
            if (bOrder) {
                // Each half is read with the same flag as the whole, so for true the first four
                // bytes form the upper 32 bits and for false the lower 32 bits. There is no
                // handler here: a half that runs past the array comes back from ByteToInt as 0
                // instead of throwing.
                uHigh = ConvData.ByteToInt(byData, nOffset, bOrder);
                uLow = ConvData.ByteToInt(byData, nOffset + 4, bOrder);
            } else {
                uLow = ConvData.ByteToInt(byData, nOffset, bOrder);
                uHigh = ConvData.ByteToInt(byData, nOffset + 4, bOrder);
            }

            // ret is a ulong before the shift, so the upper half survives; e.g. uHigh 0x1 and uLow
            // 0x2 give 0x0000000100000002.
            ret = uHigh;
            ret <<= 32;
            ret |= uLow;
            
            return ret;


        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="n64Data"></param>
        /// <param name="bOrder">true :Little Endian
        ///                      false:Big Endian</param>
        /// <returns></returns>
        public static byte[] Int64ToByte(ulong n64Data, bool bOrder) {
            byte[] ret = null;
            byte[] byFirstHalf = null;
            byte[] bySecondHalf = null;
            try {
                ret = new byte[8];

                //Little endian 64bit
                if (bOrder) {
                    // byFirstHalf always fills indexes 0 to 3 and bySecondHalf indexes 4 to 7. The
                    // flag decides whether the Tool.HiDword half goes first, and IntToByte splits
                    // each half with the same flag.
                    byFirstHalf = ConvData.IntToByte(Tool.HiDword(n64Data), bOrder);
                    bySecondHalf = ConvData.IntToByte(Tool.LoDword(n64Data), bOrder);
                } else {
                    bySecondHalf = ConvData.IntToByte(Tool.HiDword(n64Data), bOrder);
                    byFirstHalf = ConvData.IntToByte(Tool.LoDword(n64Data), bOrder);
                }
                Array.Copy(byFirstHalf, 0, ret, 0, byFirstHalf.Length);
                Array.Copy(bySecondHalf, 0, ret, 4, bySecondHalf.Length);
            } catch (Exception e) {
                Trace.WriteLine(e.Message);
                ret = null;
            }
            return ret;
        }
        /// <summary>
        /// パック済みの文字列を生成する
        /// </summary>
        /// <param name="byData">データ</param>
        /// <param name="nSize">サイズ</param>
        /// <param name="bdelim">デリミタ true "," false " "</param>
        /// <param name="bHex">true "16" false "10" 進数</param>
        /// <returns></returns>
        public static string ByteArrayToString(byte[] byData, int nSize, bool bdelim, 
                                                bool bHex) {
            string str = null;

            try {
                // A delimiter follows every byte, the last one included. Example: {0x0A, 0xFF}
                // with nSize 2 gives "0A FF " in hex with spaces and "10,255," in decimal with
                // commas. nSize 0 leaves str null, and an nSize beyond the array throws, is logged
                // and returns null.
                for (int i = 0; i < nSize; i++) {
                    if(bHex){
                        str += byData[i].ToString("X2");    //16
                    }else{
                        str += byData[i].ToString();        //10
                    }
                    if (bdelim) {
                        str += ",";
                    } else {
                        str += " ";
                    }
                }
                return str;
            } catch (Exception e) {
                Trace.WriteLine(e.Message);
                return null;
            }
        }
        /// <summary>
        /// パック済みの文字列からバイト配列に変換する
        /// </summary>
        /// <param name="strData">パック済みの文字列</param>
        /// <returns></returns>
        public static byte[] StringToByteArray(string strData) {
            int nSize = 0;
            int nBuffSize = 0;
            byte[] bydata,pack;
            string strTemp = "";
            try {
                nBuffSize = strData.Length;

                // The buffer is sized to the character count, which is always enough because each
                // stored byte uses two characters; pack then trims it to the bytes actually
                // parsed.
                bydata = new byte[nBuffSize];

                foreach (char ch in strData) {
                    // Only spaces are skipped, and every other pair of characters is parsed as one
                    // hex byte, so "0A FF" and "0AFF" both give {0x0A, 0xFF}. A non-hex pair, such
                    // as one holding a comma, throws and the method returns null; a trailing odd
                    // character is dropped.
                    if (' ' != ch) {
                        strTemp += ch;  
                        if (2 <= strTemp.Length) {
                            bydata[nSize++] = Convert.ToByte(strTemp, 16);
                            strTemp = "";
                        }
                    }
                }
                pack = new byte[nSize];
                Array.Copy(bydata, pack, nSize);
                return pack;
            } catch (Exception e) {
                Trace.WriteLine(e.Message);
                return null;
            }

        }
        /// <summary>
        /// strから文字コードを使用してByteに変換する
        /// </summary>
        /// <param name="str"></param>
        /// <param name="chklen"></param>
        /// <param name="byt"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static bool StrToByte(string str, int chklen, ref byte[] byt, int offset) {
            bool ret = false;
            byte[] temp = null;

            try {
                // chklen is a maximum length. A longer string, or one that fails Tool.CheckAscii,
                // is thrown and caught here, so the method returns false without touching byt.
                if (chklen < str.Length) {
                    throw (new Exception("Err"));
                }
                if (!Tool.CheckAscii(str)) {
                    throw (new Exception("err"));
                }
                temp = Encoding.ASCII.GetBytes(str);
                // The caller's buffer is kept; one is made only when none is given.
                if (byt == null) {
                    byt = new byte[offset + temp.Length];
                }

                // With a caller buffer the bytes go in at offset and the rest of the buffer is
                // unchanged; if they do not fit, Array.Copy throws and false is returned. A new
                // buffer leaves its first offset bytes as zero.
                Array.Copy(temp, 0, byt, offset, temp.Length);

                ret = true;
            } catch (Exception e) {
                Trace.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="dat"></param>
        /// <returns></returns>
        public static char ByteToChar(byte dat) {
            char ret = '\0' ;
            try {
                // {0:X} writes the byte as uppercase hex without padding, and only the first
                // character is kept, so 0x3A gives '3' and 0x0F gives 'F'.
                string sdat = String.Format("{0:X}", dat);
                ret = sdat[0];
            } catch (Exception e) {
                Trace.Write(e.Message);
            }
            return ret ;
        }
        /// <summary>
        /// IPアドレス文字列をByteに変換する
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="byt"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static bool IPStrToByte(string ip, ref byte[] byt, int offset) {
            bool ret = false;
            byte[] temp = null;
            IPAddress ipaddr = null;
            try {
                // GetAddressBytes gives 4 bytes for IPv4 and 16 for IPv6, so byt needs that many
                // bytes from offset. A parse failure, a null byt or a buffer that is too short is
                // logged and returns false.
                ipaddr = IPAddress.Parse(ip);
                temp = ipaddr.GetAddressBytes();
                
                Array.Copy(temp, 0, byt, offset, temp.Length);

                ret = true;
            } catch (Exception e) {
                Trace.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="by1"></param>
        /// <param name="by2"></param>
        /// <param name="by3"></param>
        /// <param name="by4"></param>
        /// <returns></returns>
        public static string MakeIp(byte by1, byte by2, byte by3, byte by4) {
            string strip = "";
            // Each byte is written in decimal without padding, joined by dots, with by1 first.
            strip = by1.ToString() + "." + by2.ToString() + "." +
                by3.ToString() + "." + by4.ToString();
            return strip;
        }
        /// <summary>
        /// 文字列の終端の\0を削除する
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string RemoveNull(string str) {
            string ret = "";
            int idx = 0;
            try {
                // The string is cut at the first '\0', not only at a trailing one, so "ab\0cd"
                // becomes "ab"; a null str throws, is logged and gives "".
                idx = str.IndexOf('\0');
                if ( idx >= 0) {
                    ret = str.Substring(0, idx);
                } else {
                    ret = str;
                }

            } catch(Exception e) {
                Trace.WriteLine(e.Message);
                ret = "";
            }
            return ret;
        }       
    }
}
