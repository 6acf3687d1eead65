/*
 * Keeps one shared Protocol per process, chosen by server channel type, and hands out the
 * client-side transport and the server-side file handler from it. GetInstace creates that instance
 * under a lock and can replace it on request; each time it builds one, it also creates or
 * re-signals the static AutoResetEvent. Stop closes, disposes and clears that event, so the event
 * exists again only after GetInstace next builds an instance.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol.ProcessClientSide;
using EVDEFEN.Commons.FilesProtocol.ProcessClientSide.TransportHTTP;
using EVDEFEN.Commons.FilesProtocol.ProcessClientSide.TransportSocket;
using EVDEFEN.Commons.FilesProtocol.ProcessServerSide;
using EVDEFEN.Commons.SettingsServer;

namespace EVDEFEN.Commons.FilesProtocol
{
    public class Protocol
    {     
        #region Private

        private FilesClientSide _clientSide;
        private FilesServerSide _serverSide;
        private Enum_ServerChannelTypes _channelType;

        #endregion

        #region Public Objects

        /// <summary>
        /// Shared by all instances and left signaled whenever GetInstace builds a Protocol.
        /// </summary>
        public static System.Threading.AutoResetEvent AutoEvent;   

        public static Protocol FilesProtocolInstance;

        public static Protocol GetInstace(Enum_ServerChannelTypes channelType, bool forceChangeProtocol = false)
        {
            // Checked once outside the lock and once inside it, so that concurrent first calls
            // build only one instance. The non-short-circuit | evaluates both sides, and
            // forceChangeProtocol set to true always builds a new instance with the given channel
            // type.
            if (FilesProtocolInstance == null | forceChangeProtocol)
            {
                lock (LockObject)
                {
                    if (FilesProtocolInstance == null | forceChangeProtocol)
                    {
                        if (AutoEvent == null)
                        {
                            try
                            {
                                AutoEvent = new System.Threading.AutoResetEvent(false);
                                // Reset followed by Set leaves the event signaled, so the first
                                // waiter passes without blocking.
                                AutoEvent.Reset(); // Blocked
                                AutoEvent.Set(); // Unlocked now
                            }
                            catch
                            {

                            }
                        }
                        else
                        {
                            try
                            {
                                AutoEvent.Reset(); // Blocked
                                AutoEvent.Set(); // Unlocked now
                            }
                            catch
                            {

                            }
                        }
                        // A forced change replaces the shared instance; callers still holding the
                        // old one keep its channel type.
                        FilesProtocolInstance = new Protocol(channelType);
                    }
                    return FilesProtocolInstance;
                }
            }
            else
                return FilesProtocolInstance;
        }        
        
        /// <summary>
        /// Get ClientSide.
        /// </summary>
        public FilesClientSide ClientSide
        {
            get
            {
                // The transport is rebuilt when it is missing or when its channel type differs
                // from this instance's. A channel type other than HTTP or Socket leaves the
                // previous value, which may be null.
                if(_clientSide==null || _clientSide.ChannelType!=_channelType)
                {
                    switch (_channelType)
                    {
                        case Enum_ServerChannelTypes.HTTP:
                            {
                                _clientSide = new Type_HTTP();
                            }
                            break;
                        case Enum_ServerChannelTypes.Socket:
                            {
                                _clientSide = new Type_Socket();
                            }
                            break;
                    }
                }
                return _clientSide;
            }
        }

        /// <summary>
        /// Get Server Side.
        /// </summary>
        public FilesServerSide ServerSide
        {
            get
            {
                // Created lazily on the first read, without locking.
                if (_serverSide == null)
                {
                    _serverSide = new FilesServerSide();
                }
                return _serverSide;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// New instance of Protocol.
        /// </summary>
        public Protocol(Enum_ServerChannelTypes channelType)
        {
            _channelType = channelType;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false if closing or disposing throws, including when AutoEvent is already null.
        /// Because the event is static, stopping any one instance affects all of them.
        /// </summary>
        public bool Stop()
        {
            bool ok = true;

            try
            {
                AutoEvent.Close();                
            }
            catch
            { 
                ok = false;
            }
            try
            {
                AutoEvent.Dispose();
                AutoEvent = null;
            }
            catch
            {
                ok = false;
            }

            return ok;
        }

        #endregion

        #region Locks

        /// <summary>
        /// Lock taken by GetInstace while it checks and replaces the shared instance.
        /// </summary>
        public static object LockObject = "";

        #endregion
    }
}
