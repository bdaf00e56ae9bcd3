namespace BelvaRo.Helpers.RestClient
{
    /// <summary>
    /// The body of every API post: the server method to call, its HTTP verb, its query string and
    /// an optional object.
    /// </summary>
    public class PostDataObject
    {
        public string callBackMethod { get; set; }
        public string methodType { get; set; }
        public string @params { get; set; }
        public object @object { get; set; }
    }
}
