/*
 * Nested classes describe two XML layouts for XmlSerializer: a CKROMID4 root holding repeated
 * ROMID entries, and a SETTING root holding retry count, zero-reset mode, port index and a cable
 * list. Repeated elements map to arrays, and the Name and ID attributes map to string fields.
 */
using System;
using System.Xml.Serialization;


namespace XMLConstructure
{
	public class SettingXMLParser
	{
		/// <summary>
		/// ROMID4フォーマットクラス
		/// </summary>
		[XmlRoot("CKROMID4")]
		public class CKROMID4_INFO
		{
			[XmlElement("ROMID")]
			public ECU_TARGET_INFO[] _RomID;
		}
		/// <summary>
		/// ECUターゲット情報クラス
		/// </summary>
		public class ECU_TARGET_INFO
		{
			[XmlAttribute("Name")]
			public string strName;

			/// <summary>
			/// The WritePattern element is read into nLastFlg, so the XML name and the field name
			/// differ.
			/// </summary>
			[XmlElement("WritePattern")]
			public Int32 nLastFlg;

			[XmlElement("DataFile")]
			public string strDataFile;
		}
		/// <summary>
		/// 変更保存XMLパーサ
		/// </summary>
		[XmlRoot("SETTING")]
		public class SETTING
		{
			[XmlElement("RetryCount")]
			public Int32 nRetryCnt;

			[XmlElement("ZeroResetMode")]
			public Int32 nZeroResetMode;

            [XmlElement("PortNumberIdx")]
            public Int32 nPortNum;

			[XmlElement("CableList")]
			public CableList _CableList;
		}
		/// <summary>
		/// ケーブルリスト
		/// </summary>
		public class CableList
		{
			/// <summary>
			/// XmlElement on an array places each Cable element directly inside CableList, with no
			/// extra wrapper element.
			/// </summary>
			[XmlElement("Cable")]
			public Cable[] _Cable;
		}
		/// <summary>
		/// ケーブルクラス
		/// </summary>
		public class Cable
		{
			[XmlAttribute("ID")]
			public string CableID;

			[XmlElement("Name")]
			public string CableName;
		}

	}
}
