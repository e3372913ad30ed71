/*
 * Declares the asynchronous contract for the cloud service: token setup and refresh,
 * authorization, job, user and measurement reads, work set and picture uploads, and a connection
 * check, with token changes raised through OauthTokenChanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELVEBEX.Services.Interfaces
{
    public interface IHttpService
    {
        void SetTokenData(string accessToken, string refreshToken, string expiresIn);
        Task<Model.Cloud.JobsResponseJsonTypes.GetJobsResponse> GetJobs();
        Task<Model.Cloud.UserResponseJsonTypes.GetUserResponse> GetUser();
        string ServiceBaseUrl { get; }


        Task<bool> PostWorkSet(WELVEBEX.Model.Cloud.CrimpUpload.WorkSet set);
        Task<bool> PostPicture(System.Net.Http.MultipartFormDataContent pictureContent);
        /// <summary>
        /// jobID defaults to null, so callers may call this without a job.
        /// </summary>
        Task<IList<WELVEBEX.Model.Cloud.CrimpDownload.WorkSet>> GetMeasurements(string jobID = null);
        Task<WELVEBEX.Model.Cloud.AuthorizeResponse> Authorize(string userName, string accessCode, 
            bool suppressOauthNotifications = false);
        Task<bool> RefreshAccessToken(bool suppressOauthNotifications = false);
        event HttpService.OauthTokenChangedEventHandler OauthTokenChanged; 
        Task<bool> IsServerConnetion();
      
    }

}
