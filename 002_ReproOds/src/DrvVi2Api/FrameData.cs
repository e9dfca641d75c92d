/*
 * Holds one message frame as a byte array, set directly through Data or filled by SetData from a
 * slice of a caller's buffer. Clone and the copy constructor give a frame with its own copy of the
 * array.
 */
using System;
using LibTool;
using LibTime;

namespace DrvVi2Api{
    /// <summary>
    /// 1メッセージフレームのデータクラス
    /// </summary>
    public class FrameData:ICloneable {
        byte[] _byData;
        public byte[] Data {
            get { return _byData; }
            set { _byData = value; }
        }
        /**
         * 初期実装
         * 
         */
        public FrameData() {
            _byData = null;
        }

        public FrameData(FrameData other) {
            _byData = (byte[])other.Data.Clone();
        }

        public bool SetData(byte[] byData, int nOffset, int nSize) {
            bool ret = false;

            try {
                // If Array.Copy then throws, the method returns false, but _byData already points
                // at this new array.
                _byData = new byte[nSize];
                Array.Copy(byData, nOffset, _byData, 0, nSize);
                ret = true;
            } catch (Exception) {
            }
            return ret;
        }

        public byte[] GetData() {
            return _byData;
        }
        #region ICloneable メンバ

        public FrameData Clone() {
            return new FrameData(this);
        }

        object ICloneable.Clone() {
            return Clone();
        }
        #endregion

      
    }
}
