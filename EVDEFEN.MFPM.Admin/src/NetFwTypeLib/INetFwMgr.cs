using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    // The Windows Firewall's COM interfaces (netfw.h) with the members the firewall classes of
    // Site/Class call, reached through IDispatch by their DispIds.

    [ComImport]
    [Guid("F7898AF5-CAC4-4632-A2EC-DA06E5111AF2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwMgr
    {
        [DispId(1)]
        INetFwPolicy LocalPolicy { get; }
    }

    [ComImport]
    [Guid("D46D2478-9AC9-4008-9DC7-5563CE5536CC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwPolicy
    {
        [DispId(1)]
        INetFwProfile CurrentProfile { get; }
    }

    [ComImport]
    [Guid("174A0DDA-E9F9-449D-993B-21AB667CA456")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwProfile
    {
        [DispId(2)]
        bool FirewallEnabled { get; set; }
        [DispId(8)]
        INetFwOpenPorts GloballyOpenPorts { get; }
        [DispId(10)]
        INetFwAuthorizedApplications AuthorizedApplications { get; }
    }

    [ComImport]
    [Guid("C0E9D7FA-E07E-430A-B19A-090CE82D92E2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwOpenPorts
    {
        [DispId(2)]
        void Add([In][MarshalAs(UnmanagedType.Interface)] INetFwOpenPort port);
        [DispId(3)]
        void Remove(int portNumber, NET_FW_IP_PROTOCOL_ ipProtocol);
    }

    [ComImport]
    [Guid("E0483BA0-47FF-4D9C-A6D6-7741D0B195F7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwOpenPort
    {
        [DispId(1)]
        string Name { get; set; }
        [DispId(2)]
        NET_FW_IP_VERSION_ IpVersion { get; set; }
        [DispId(3)]
        NET_FW_IP_PROTOCOL_ Protocol { get; set; }
        [DispId(4)]
        int Port { get; set; }
        [DispId(5)]
        NET_FW_SCOPE_ Scope { get; set; }
    }

    public enum NET_FW_SCOPE_
    {
        NET_FW_SCOPE_ALL = 0,
        NET_FW_SCOPE_LOCAL_SUBNET = 1,
        NET_FW_SCOPE_CUSTOM = 2
    }

    public enum NET_FW_IP_VERSION_
    {
        NET_FW_IP_VERSION_V4 = 0,
        NET_FW_IP_VERSION_V6 = 1,
        NET_FW_IP_VERSION_ANY = 2
    }

    public enum NET_FW_IP_PROTOCOL_
    {
        NET_FW_IP_PROTOCOL_TCP = 6,
        NET_FW_IP_PROTOCOL_UDP = 17,
        NET_FW_IP_PROTOCOL_ANY = 256
    }
}
