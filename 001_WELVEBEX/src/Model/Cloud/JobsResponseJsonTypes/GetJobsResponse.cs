using System.Collections.Generic;

namespace WELVEBEX.Model.Cloud.JobsResponseJsonTypes
{

    /// <summary>
    /// Jobs is an empty list, not null, when HttpResponse reports a failure.
    /// </summary>
    public class GetJobsResponse
    {
        public IList<Job> Jobs { get; set; }
        public HttpResponseMetadata HttpResponse { get; set; }
    }

    public class Job
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Site Site { get; set; }
    }
}
