/*
 * Gathers a personal or business registration: numbers, introducer, OTP identifiers and the
 * photographed documents. Each document image is kept as a MediaFile and exposed through a
 * matching string property that reads the file and returns it Base64-encoded, or an empty string
 * when no file is set. The step enum names each stage of the flow, and the numbers list is also
 * offered serialised as JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;

namespace Lanvitec.VMS.Mobile
{
    public class SSObjectRegistration : SSObjectBase
    {
        public enum RegistrationType
        {
            Personal,
            Business
        }
        public enum RegistrationStep
        {
            Information,
            ICImage,
            SelfieImage,
            SSMImage,
            BorangAImage,
            BorangDImage,
            UtilityImage
        }
        public RegistrationType BusinessType { get; set; }
        public string Number { get; set; }
        public List<OBJ_NUMBER> Numbers { get; set; }
        /// <summary>
        /// Serialises on every read; a null Numbers list yields the text null.
        /// </summary>
        public string NumbersInJSON { get { return JsonConvert.SerializeObject(Numbers); } }
        public string IntroducerName { get; set; }
        public string IntroducerGUID { get; set; }
        public string OTPID { get; set; }
        public string OTP { get; set; }
        #region Document images
        public MediaFile ICImage { get; set; }
        /// <summary>
        /// Each read reopens and re-encodes the whole file, so cache the result rather than reading
        /// the property repeatedly for large images.
        /// </summary>
        public string ICImageString
        {
            get
            {
                return GetStreamByMedia(ICImage) ;
            }
        }
        public MediaFile SelfieWithICImage { get; set; }
        public string SelfieImageString
        {
            get
            {
                return GetStreamByMedia(SelfieWithICImage);
            }
        }
        public MediaFile BorangAImage { get; set; }
        public string BorangAImageString
        {
            get
            {
                return GetStreamByMedia(BorangAImage);
            }
        }
        public MediaFile BorangDImage { get; set; }
        public string BorangDImageString
        {
            get
            {
                return GetStreamByMedia(BorangDImage);
            }
        }
        public MediaFile UtilityImage { get; set; }
        public string UtilityImageString
        {
            get
            {
                return GetStreamByMedia(UtilityImage);
            }
        }
        /// <summary>
        /// Sizes the buffer to the stream's Length, reads into it and encodes the bytes as Base64;
        /// null media gives an empty string.
        /// </summary>
        private string GetStreamByMedia(MediaFile mediaFile)
        {
            if (mediaFile == null) return "";
            var stream = mediaFile.GetStream();
            var bytes = new byte[stream.Length];
            stream.Read(bytes, 0, (int)stream.Length);
            return Convert.ToBase64String(bytes);
        }
        #endregion
    }
}
