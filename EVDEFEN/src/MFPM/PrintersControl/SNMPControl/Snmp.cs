/*
 * Wraps SNMP reads for the printer readers in two ways. The static ReadOID overloads, which the
 * device classes call, ask SnmpManager for one value and turn any failure into an empty string. In
 * agent debug mode they look the OID up in a local CSV file instead. The instance method SNMPget
 * calls the Windows SNMP manager API through P/Invoke in a fixed order: open a session, build a
 * one-entry binding list, send a GET, close, then read and free the binding. The session handle
 * and the binding list are kept in fields between these steps, and each error path frees the
 * native list before throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using AsnObjectIdentifier = EVDEFEN.Commons.Core.Net.Protocols.SnmpWindows.AsnObjectIdentifier;
using SnmpVarBind = EVDEFEN.Commons.Core.Net.Protocols.SnmpWindows.SnmpVarBind;
using SnmpVarBindList = EVDEFEN.Commons.Core.Net.Protocols.SnmpWindows.SnmpVarBindList;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    #region Classe para struct

    /// <summary>
    /// Plain holder for one level per toner color.
    /// </summary>
    public class TonerLevels
    {
        public int LevelTonerBlack { get; set; }
        public int LevelTonerMagenta { get; set; }
        public int LevelTonerCyan { get; set; }
        public int LevelTonerYellow { get; set; }
    }
    
    #endregion

    public class Snmp
    {
        /// <summary>
        /// Session handle from SnmpMgrOpen. SNMPget resets it to IntPtr.Zero after a successful
        /// close, so its catch block knows whether a close is still needed.
        /// </summary>
        private IntPtr session;
        /// <summary>
        /// Binding list shared by the create, request and read steps. It owns native memory that
        /// SnmpUtilVarBindListFree releases.
        /// </summary>
        private SnmpVarBindList variableBindings;

        /// <summary>
        /// ASN.1/BER tags from the SNMP standard. IpAddress, Counter and Gauge are application tags
        /// 0x40 to 0x42, and 160 is 0xA0, the GetRequest PDU.
        /// </summary>
        private const byte ASN_INTEGER = 2;
        private const byte ASN_OCTETSTRING = 4;
        private const byte ASN_COUNTER = 65;
        private const byte ASN_GAUGE = 66;
        private const byte ASN_IPADDR = 64;
        private const byte ASN_NULL = 5;
        private const byte SNMP_PDU_GET = 160;

        [DllImport(@"mgmtapi.dll")]
        public static extern Boolean SnmpMgrStrToOid(String str, ref AsnObjectIdentifier oid);

        [DllImport(@"mgmtapi.dll")]
        public static extern Boolean SnmpMgrOidToStr(ref AsnObjectIdentifier oid, IntPtr str);

        [DllImport(@"mgmtapi.dll")]
        public static extern IntPtr SnmpMgrOpen(String lpAgentAddress, String lpAgentCommunity, Int32 nTimeOut, Int32 nRetries);

        [DllImport(@"mgmtapi.dll")]
        public static extern Boolean SnmpMgrClose(IntPtr session);

        [DllImport(@"mgmtapi.dll")]
        public static extern Int32 SnmpMgrRequest(IntPtr session, Byte requestType, ref SnmpVarBindList variableBindings, ref Int32 errorStatus, ref Int32 errorIndex);

        [DllImport(@"snmpapi.dll")]
        public static extern void SnmpUtilVarBindFree(IntPtr pVb);

        [DllImport(@"snmpapi.dll")]
        public static extern void SnmpUtilMemFree(IntPtr pMem);

        [DllImport(@"snmpapi.dll")]
        public static extern IntPtr SnmpUtilMemAlloc(UInt32 nBytes);

        [DllImport(@"snmpapi.dll")]
        public static extern void SnmpUtilVarBindListFree(ref SnmpVarBindList pVbl);

        [DllImport(@"snmpapi.dll")]
        public static extern void SnmpUtilOidFree(ref AsnObjectIdentifier pOid);

        Boolean SnmpOpen(String agent, String community)
        {
            // Up to three attempts of 2000 ms each.
            Int32 retry = 3; //- Numero de tentativas na solicitacao
            Int32 timeout = 2000; //- Timeout de cada tentativa de envio da solicitacao
            if ((this.session = Snmp.SnmpMgrOpen(agent, community, timeout, retry)) == IntPtr.Zero)
            {
                Snmp.SnmpUtilVarBindListFree(ref this.variableBindings);
                throw new Exception("SnmpMgrOpen fault occurred " + agent + " " + community);
            }
            return true;
        }

        Boolean SnmpClose()
        {
            if (!Snmp.SnmpMgrClose(session))
            {
                Snmp.SnmpUtilVarBindListFree(ref this.variableBindings);
                throw new Exception("SnmpMgrClose fault occurred");
            }

            return true;
        }

        Boolean SnmpVarBindListCreate(String oidStr)
        {
            // A leading dot is always added before the OID is converted.
            oidStr = "." + oidStr; //Sintaxe da OID

            this.variableBindings = new SnmpVarBindList();

            SnmpVarBind varBind = new SnmpVarBind();
            // varBind.name receives a native OID. If the allocation below fails, that OID is
            // freed, since the binding never reaches the list.
            if (!Snmp.SnmpMgrStrToOid(oidStr, ref varBind.name))
            {
                throw new Exception("Oid fault occurred");
            }

            IntPtr ptr;
            // One native block sized for a single SnmpVarBind is allocated.
            if ((ptr = Snmp.SnmpUtilMemAlloc((UInt32)Marshal.SizeOf(typeof(SnmpVarBind)))) == IntPtr.Zero)
            {
                Snmp.SnmpUtilOidFree(ref varBind.name);
                throw new Exception("Oid allocation fault occurred");
            }

            // A GET sends the binding with a NULL value, and the agent fills in the typed value.
            varBind.value.asnType = Snmp.ASN_NULL;

            Marshal.StructureToPtr(varBind, ptr, false);

            // Once the block is in the list, SnmpUtilVarBindListFree releases both it and the OID
            // it holds.
            this.variableBindings.list = ptr;
            this.variableBindings.len = 1;

            return true;
        }

        void SnmpRequest(Byte requestType)
        {
            Int32 errorStatus = 0;
            Int32 errorIndex = 0;

            // SnmpMgrRequest returns 0 on failure. Every error branch frees the list before
            // throwing, so callers must not free it again.
            int result = Snmp.SnmpMgrRequest(this.session, requestType, ref this.variableBindings, ref errorStatus, ref errorIndex);
            if (result == 0)
            {
                Snmp.SnmpUtilVarBindListFree(ref this.variableBindings);
                throw new Exception("SnmpMgrRequest fault occurred");
            }

            // Status 2 is noSuchName in SNMPv1. Any other positive status is reported with its
            // index.
            if (errorStatus == 2)
            {
                IntPtr str = IntPtr.Zero;
                String errorMsg = Marshal.PtrToStringAnsi(str);
                Snmp.SnmpUtilMemFree(str);
                Snmp.SnmpUtilVarBindListFree(ref this.variableBindings);
                throw new Exception("SnmpMgrRequest: variable does not exist " + errorMsg);
            }
            else if (errorStatus > 0)
            {
                Snmp.SnmpUtilVarBindListFree(ref this.variableBindings);
                throw new Exception("SnmpMgrRequest fault occurred " + errorStatus.ToString() + " " + errorIndex.ToString());
            }
            else if (requestType == Snmp.SNMP_PDU_GET && this.variableBindings.len != 1)
            {
                // A GET must return exactly one binding. The length is read before the free so it
                // can go into the message.
                UInt32 len = this.variableBindings.len;
                Snmp.SnmpUtilVarBindListFree(ref this.variableBindings);
                throw new Exception("SNMP: unexpected return length " + len.ToString());
            }
        }

        /// <summary>
        /// Integers, counters and gauges print as numbers. Octet strings are read as ANSI text of
        /// the stated length, and IP addresses as four dotted bytes. Any other type, NULL included,
        /// yields an empty string.
        /// </summary>
        String SnmpVarToString(SnmpVarBind varBind)
        {
            var vlReturn = "";
            switch (varBind.value.asnType)
            {
                case Snmp.ASN_INTEGER:
                    vlReturn = varBind.value.asnValue.number.ToString() ?? "";
                    break;
                case Snmp.ASN_OCTETSTRING:
                    vlReturn = Marshal.PtrToStringAnsi(varBind.value.asnValue.str.stream, (int)varBind.value.asnValue.str.length);
                    break;
                case Snmp.ASN_COUNTER:
                    vlReturn = varBind.value.asnValue.number.ToString() ?? "";
                    break;
                case Snmp.ASN_GAUGE:
                    vlReturn = varBind.value.asnValue.number.ToString() ?? "";
                    break;
                case Snmp.ASN_IPADDR:
                    Byte[] b = new Byte[4];
                    Marshal.Copy((IntPtr)varBind.value.asnValue.number, b, 0, 4);
                    vlReturn = b[0].ToString() + "." + b[1].ToString() + "." + b[2].ToString() + "." + b[3].ToString();
                    break;
            }

            return vlReturn;
        }

        public String SNMPget(String agent, String community, String oidStr)
        {
            try
            {
                // The binding is read only after the close because the returned value lives in the
                // binding list, not in the session.
                SnmpOpen(agent, community);
                SnmpVarBindListCreate(oidStr);
                SnmpRequest(Snmp.SNMP_PDU_GET);
                SnmpClose();
                this.session = IntPtr.Zero;

                SnmpVarBind varBind = (SnmpVarBind)Marshal.PtrToStructure(this.variableBindings.list, typeof(SnmpVarBind));
                String getret = SnmpVarToString(varBind);

                Snmp.SnmpUtilVarBindListFree(ref this.variableBindings);

                return getret;
            }
            catch (Exception e)
            {
                if (this.session != IntPtr.Zero)
                {
                    Snmp.SnmpMgrClose(this.session);
                    this.session = IntPtr.Zero;
                }
                // Only the message of the original exception is carried into the new one.
                throw new Exception(e.Message);
            }
        }

        #region EXTERNAIS

        public static string ReadOIDLock1 = "ReadOIDLock1";
        public static string ReadOIDLock2 = "ReadOIDLock2";

        /// <summary>
        ///  External method to read the printer SNMP.
        /// </summary>
        /// <param name="ip">IP of printer</param>
        /// <param name="community">Community string for connection</param>
        /// <param name="oid">OID to connect</param>
        public static string ReadOID(string ip, string community, string oid)
        {
            Settings_MFPM s = Settings_MFPM.Instance;
            // In debug mode every read goes to the CSV lookup and never to the network, and its
            // result, possibly null, is returned unchanged.
            if (s.IsAgentDebug == true)
            {
                return Teste(oid);
            }

            string retorno = null;
            try
            {
                // Port 161 is the standard SNMP agent port. Any exception or null response becomes
                // an empty string, so callers cannot tell a missing OID from an unreachable
                // device.
                object sr = SnmpManager.GetResponse(oid, ip, community, 161, 3, 1000);
                if (sr != null)
                {
                    retorno = sr.ToString();
                }
                else
                {
                    retorno = "";
                }
            }
            catch
            {
                retorno = "";
            }
            finally
            {
            }

            //Retorna o valor correspondente ao objeto
            return retorno;
        }

        /// <summary>
        ///  External method to read the printer SNMP.
        /// </summary>
        /// <param name="ip">Ip of printer</param>
        /// <param name="community">Community string for connection</param>
        /// <param name="oid">Oid to connect</param>
        /// <param name="clearValue">Clear value of returned false</param>
        public static string ReadOID(string ip, string community, string oid, bool clearValue)
        {
            // true goes to the first overload, including its debug shortcut. false calls
            // SnmpManager with its own defaults and skips the debug check.
            if (clearValue == true) return ReadOID(ip, community, oid);

            StringBuilder value = new StringBuilder(1024);

            try
            {
                object sr = SnmpManager.GetResponse(oid, ip, community);
                
                if (sr != null) return sr.ToString();
                else return "";
            }
            catch
            {
                return "";
            }
            finally
            {
                value = null;
            }
        }

        /// <summary>
        ///  External method to read the printer SNMP with debug.
        /// </summary>
        /// <param name="oid">Oid to connect</param>
        static string Teste(string oid)
        {
            // Each line is split on semicolons. Field 1 is compared case-insensitively with the
            // OID, and field 3 is returned trimmed and without double quotes. Example:
            // x;.1.3.6;y;"42" looked up with .1.3.6 gives 42. A missing file, a line with too few
            // fields or no match all give null.
            string src = @"C:\mib.csv";

            string retorno = null;
            try
            {
                StreamReader sr = new StreamReader(src);
                while (!sr.EndOfStream)
                {
                    string k = sr.ReadLine();

                    string[] b = k.Split(';');
                    if (b[1].Trim().ToLower() == oid.ToLower())
                    {
                        retorno = b[3].Trim();
                        retorno = retorno.Replace("\"", "").Trim();
                        break;
                    }
                }
                sr.Close();
            }
            catch
            {
                retorno = null;
            }

            return retorno;
        }

        #endregion
    }
}
