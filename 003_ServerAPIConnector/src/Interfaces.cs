/*
 * Declares get and set pairs through which COM callers fill and read UC19Info, TrackInfo and
 * CodingDataInfo; every value travels as an in or out parameter rather than as a property.
 */
namespace ServerAPIConnector
{
    /// <summary>
    /// COM face of UC19Info.
    /// </summary>
    public interface IUC19Info
    {
        /// <summary>
        /// The tracks come back as an array of ITrackInfo, so each track's fields are read through
        /// its own GetTrackInfo.
        /// </summary>
        void GetUC19Info(out string pbsEnDisKids, out string pbsFIN, out string pbsVIN, out string pbsMWS, out string pbsRSE, out string pbsR4C, out string pbsMCC, out ITrackInfo[] ppsfaITrackInfo);
        void SetUC19Info(string bsEnDisKids, string bsFIN, string bsVIN, string bsMWS, string bsRSE, string bsR4C, string bsMCC, ITrackInfo[] ppsfaITrackInfo);
    }

    /// <summary>
    /// COM face of TrackInfo.
    /// </summary>
    public interface ITrackInfo
    {
        void GetTrackInfo(out string pbsTrackID, out string pbsNOKID, out string pbsLockKZ, out string pbsSonderKZ, out string pbsArtKID, out string pbsAdseKZ, out string pbsMietKZ);
        void SetTrackInfo(string pbsTrackID, string pbsNOKID, string pbsLockKZ, string bsSonderKZ, string bsArtKID, string bsAdseKZ, string bsMietKZ);
    }

    /// <summary>
    /// COM face of CodingDataInfo.
    /// </summary>
    public interface ICodingDataInfo
    {
        void GetCodingDataInfo(out string pbsDID, out string pbsData);
        void SetCodingDataInfo(string bsDID, string bsData);
    }
}
