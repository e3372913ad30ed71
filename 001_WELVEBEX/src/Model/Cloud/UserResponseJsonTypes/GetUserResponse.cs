/*
 * Pairs HTTP response metadata with a User, whose id, name, email, role and company id are all
 * strings.
 */
using Newtonsoft.Json;

namespace WELVEBEX.Model.Cloud.UserResponseJsonTypes
{
    public class GetUserResponse
    {
        public HttpResponseMetadata HttpResponse { get; set; }
        public User User { get; set; }
    }

    public class User
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Role { get; set; }
        public string CompanyId { get; set; }
    }
}
