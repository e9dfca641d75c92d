/*
 * Three plain data holders carry values across the COM-visible ServerAPIConnector interfaces. Each
 * class keeps private fields that its Set method fills and its Get method hands back through out
 * parameters. The Get methods return the stored references as they are. A UC19Info can hold an
 * array of ITrackInfo, so one UC19 record nests any number of track records. Values read before
 * any Set call come back as null.
 */
using System;
using System.Runtime.InteropServices;

namespace ServerAPIConnector
{
    /// <summary>
    /// The fixed Guid attribute gives the class a stable COM class identifier, so COM clients can
    /// keep referring to it.
    /// </summary>
    [Guid("C0EAB4A6-4B2A-40c5-A5B3-FA683F715575")]
    public class UC19Info : IUC19Info
    {
        private string m_pbsEnDisKids;

        private string m_pbsFIN;

        private string m_pbsVIN;

        private string m_pbsMWS;

        private string m_pbsRSE;

        private string m_pbsR4C;

        private string m_pbsMCC;

        /// <summary>
        /// Only the array reference is kept, so later changes to the caller's array elements show
        /// up in what GetUC19Info returns.
        /// </summary>
        private ITrackInfo[] m_pITrackInfo;

        public void GetUC19Info(out string pbsEnDisKids, out string pbsFIN, out string pbsVIN, out string pbsMWS, out string pbsRSE, out string pbsR4C, out string pbsMCC, out ITrackInfo[] ppsfaITrackInfo)
        {
            pbsEnDisKids = m_pbsEnDisKids;
            pbsFIN = m_pbsFIN;
            pbsVIN = m_pbsVIN;
            pbsMWS = m_pbsMWS;
            pbsRSE = m_pbsRSE;
            pbsR4C = m_pbsR4C;
            pbsMCC = m_pbsMCC;
            ppsfaITrackInfo = m_pITrackInfo;
        }

        public void SetUC19Info(string bsEnDisKids, string bsFIN, string bsVIN, string bsMWS, string bsRSE, string bsR4C, string bsMCC, ITrackInfo[] ppsfaITrackInfo)
        {
            m_pbsEnDisKids = bsEnDisKids;
            m_pbsFIN = bsFIN;
            m_pbsVIN = bsVIN;
            m_pbsMWS = bsMWS;
            m_pbsRSE = bsRSE;
            m_pbsR4C = bsR4C;
            m_pbsMCC = bsMCC;
            m_pITrackInfo = ppsfaITrackInfo;
        }

    }

    /// <summary>
    /// Holds one pair of strings: the value set as DID and its matching data.
    /// </summary>
    [Guid("0C89129A-01B3-4bbf-88A0-A6E29F0E4585")]
    public class CodingDataInfo : ICodingDataInfo
    {
        private string m_DID;
        private string m_Data;

        public void GetCodingDataInfo( out string pbsDID, out string pbsData)
        {
            pbsDID = m_DID;
            pbsData = m_Data;
        }

        public void SetCodingDataInfo(string bsDID, string bsData)
        {
            m_DID = bsDID;
            m_Data = bsData;
        }

    }

    /// <summary>
    /// Each field is stored and returned exactly as given, with no checks, so null or empty strings
    /// pass through unchanged.
    /// </summary>
    [Guid("E168006B-A5A0-4459-B2B6-D115DDB31069")]
    public class TrackInfo : ITrackInfo
    {
        private string m_TrackID;
	
		private string m_NOKID;
	
		private string m_LockKZ;
	
		private string m_SonderKZ;
	
		private string m_ArtKID;
	
		private string m_AdseKZ;
	
		private string m_MietKZ;


        public void GetTrackInfo(out string pbsTrackID, out string pbsNOKID, out string pbsLockKZ, out string pbsSonderKZ, out string pbsArtKID, out string pbsAdseKZ, out string pbsMietKZ)
        {
            pbsTrackID = m_TrackID;
            pbsNOKID  = m_NOKID;
            pbsLockKZ = m_LockKZ;
            pbsSonderKZ = m_SonderKZ;
            pbsArtKID = m_ArtKID;
            pbsAdseKZ  = m_AdseKZ;
            pbsMietKZ = m_MietKZ;
        }


        public void SetTrackInfo(string pbsTrackID, string pbsNOKID, string pbsLockKZ, string bsSonderKZ, string bsArtKID, string bsAdseKZ, string bsMietKZ)
        {
        m_TrackID = pbsTrackID;
        m_NOKID  = pbsNOKID;
        m_LockKZ = pbsLockKZ;
        m_SonderKZ = bsSonderKZ;
        m_ArtKID = bsArtKID;
        m_AdseKZ  = bsAdseKZ;
        m_MietKZ = bsMietKZ;
        }
    }
}
