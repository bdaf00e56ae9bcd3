/*
 * Endpoint strings for each server environment; each getter returns a fixed literal, and the
 * *ConnectionFailed properties are built by appending the shared ConnectionFailed path to a host.
 */
namespace BelvaRo.Enums
{
    public class Server
    {
        public static string Demo { get { return "https://203.0.113.10:451/api/atlaspost/"; } }
        /// <summary>
        /// PreProductionBackUP and ProductionBackUP return identical strings.
        /// </summary>
        public static string PreProductionBackUP { get { return "http://node-access.example/subcoportal?GetNodeUrl=1"; } }
        public static string PreProd { get { return "https://node-access.example:91/api/atlaspost/"; } }
        public static string ProductionBackUP { get { return "http://node-access.example/subcoportal?GetNodeUrl=1"; } }
        public static string Production { get { return " https://node-access.example:90/api/atlaspost/"; } }
        public static string QA_Preprod { get { return "https://203.0.113.11:451/API/AtlasPost/"; } }
        public static string Prod_API { get { return "https://203.0.113.12:451/API/AtlasPost/"; } }
        public static string LocalHost { get { return "https://localhost:9200/API/"; } }
        /// <summary>
        /// Relative path rather than a full URL; DemoServerConnectionFailed, for example, yields
        /// the Demo host root followed by subcoportal?ErrorNodeUrl=1.
        /// </summary>
        public static string ConnectionFailed { get { return "subcoportal?ErrorNodeUrl=1"; } }
        public static string DemoServerConnectionFailed { get { return "https://203.0.113.10/" + ConnectionFailed; } }
        public static string PreProdutionServerConnectionFailed { get { return "http://node-access.example:88/" + ConnectionFailed; } }
        public static string ProdutionServerConnectionFailed { get { return "http://node-access.example/" + ConnectionFailed; } }
    }
}
