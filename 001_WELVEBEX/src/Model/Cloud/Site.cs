/*
 * Site with an id and a name; Jobs is typed only as object.
 */
namespace WELVEBEX.Model.Cloud
{
    public class Site
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public object Jobs { get; set; }
    }
}
