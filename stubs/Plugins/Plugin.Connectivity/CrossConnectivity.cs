// Stands in for Plugin.Connectivity's CrossConnectivity (the phone's connectivity checks).
namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current => new ConnectivityImplementation();
    }
}
