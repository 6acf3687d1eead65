/*
 * Reads one SNMP value from an agent through the Windows SNMP management libraries by platform
 * invoke. SNMPget drives the sequence: open a session, build a one-entry binding list for the OID,
 * send a GET, close the session, turn the returned binding into a string, and free the list. The
 * private helpers share the session handle and binding list as instance fields, so one instance
 * should not run two gets at once; ReadOID avoids this by creating a new instance per call.
 * Several failure paths free native memory before throwing, and SNMPget's catch closes any session
 * still open.
 */
using System;
using System.Runtime.InteropServices;

namespace EVDEFEN.Commons.Core.Net.Protocols.SnmpWindows
{
    public class SnmpManager
    {
        /// <summary>
        /// Tags matched against the asnType byte of the returned binding; types not listed convert
        /// to an empty string.
        /// </summary>
        private const byte ASN_INTEGER = 0x02;
        private const byte ASN_OCTETSTRING = 0x04;
        private const byte ASN_COUNTER = 0x41;
        private const byte ASN_GAUGE = 0x42;
        private const byte ASN_IPADDR = 0x40;
        private const byte ASN_NULL = 0x05;
        /// <summary>
        /// Request type passed to SnmpMgrRequest; SnmpRequest also uses it to demand a single
        /// returned binding.
        /// </summary>
        private const byte SNMP_PDU_GET = 0xa0;
        /// <summary>
        /// Native session handle; IntPtr.Zero means no session is open, which SNMPget's catch
        /// relies on to avoid closing twice.
        /// </summary>
        private IntPtr session;
        /// <summary>
        /// Binding list sent with the request and rewritten in place by SnmpMgrRequest with the
        /// agent's reply.
        /// </summary>
        private SnmpVarBindList variableBindings;

        //--------------------------------------------------------------------
        /// GetLastError
        /// <summary>
        /// Error messages Windows
        /// </summary>
        //--------------------------------------------------------------------
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetLastError", SetLastError = true)]
        public static extern uint GetLastError();

        //--------------------------------------------------------------------
        /// ReadOID
        /// <summary>
        /// Reads a OID.
        /// </summary>
        /// <param name="ip">address IP</param>
        /// <param name="community">community</param>
        /// <param name="oid">OID to read</param>
        /// <returns></returns>
        //--------------------------------------------------------------------
        static public string ReadOID(String ip, String community, String oid)
        {
            // A new instance per call keeps the session and binding list of concurrent reads
            // apart.
            SnmpManager obj = new SnmpManager();
            // Strips every NUL character; e.g. an octet string of abc followed by a NUL becomes
            // abc.
            return obj.SNMPget(ip, community, oid).Replace("\0", "");
        }
        static public string ReadOID(String ip, String community, String oid, bool clearValue)
        {
            // True delegates to the stripping overload; false returns the string exactly as
            // converted, NULs included.
            if (clearValue)
                return ReadOID(ip, community, oid);

            SnmpManager obj = new SnmpManager();
            return obj.SNMPget(ip, community, oid);
        }

        private void SnmpOpen(String agent, String community)
        {
            // Fixed at 2000 ms and 3 retries for every session; callers cannot change them.
            int timeOut = 2000;//ms
            int retries = 3;
            // SnmpMgrOpen reports failure with a zero handle; the assignment stores the handle in
            // the field either way.
            if ((session = SnmpMgrOpen(agent, community, timeOut, retries)) == IntPtr.Zero)
            {
                SnmpUtilVarBindListFree(ref variableBindings);
                // The message carries both the GetLastError and the Marshal.GetLastWin32Error
                // values.
                throw new Exception("SnmpMgrOpen fault occurred " + agent + " " + community + "Valores de erro: " + SnmpManager.GetLastError().ToString() + ", outro " + Marshal.GetLastWin32Error());
            }
        }
        private void SnmpClose()
        {
            // The handle is cleared before the result is checked, so SNMPget's catch does not
            // close it a second time after a failed close.
            Boolean closed = SnmpMgrClose(session);
            session = IntPtr.Zero;
            if (!closed)
            {
                SnmpUtilVarBindListFree(ref variableBindings);
                throw new Exception("SnmpMgrClose fault occurredValores de erro: " + SnmpManager.GetLastError().ToString() + ", outro " + Marshal.GetLastWin32Error());
            }
        }
        private void SnmpVarBindListCreate(String oidStr)
        {
            // The library is given the OID with a leading dot, e.g. 1.2.3 becomes .1.2.3.
            oidStr = "." + oidStr;
            // Reset first, so a failed conversion leaves an empty list rather than one pointing at
            // an earlier allocation.
            variableBindings.list = IntPtr.Zero;
            variableBindings.len = 0;
            SnmpVarBind pVarBind = new SnmpVarBind();
            Boolean bRes = SnmpMgrStrToOid(oidStr, ref pVarBind.name);
            if (!bRes)
            {
                throw new Exception("Oid fault occurredValores de erro: " + SnmpManager.GetLastError().ToString() + ", outro " + Marshal.GetLastWin32Error());
            }
            IntPtr result = IntPtr.Zero;
            // Allocated with SnmpUtilMemAlloc so SnmpUtilVarBindListFree can later release the
            // block along with the OID inside it.
            result = SnmpUtilMemAlloc((uint)Marshal.SizeOf(typeof(SnmpVarBind)));
            if (result == IntPtr.Zero)
            {
                // Releases the OID that SnmpMgrStrToOid allocated, since no list owns it yet.
                SnmpUtilOidFree(ref pVarBind.name);
                throw new Exception("Oid allocation fault occurred " + "Valores de erro: " + SnmpManager.GetLastError().ToString() + ", outro " + Marshal.GetLastWin32Error());
            }
            // A GET request carries only the name, so the value is marked NULL.
            pVarBind.value.asnType = SnmpManager.ASN_NULL;
            // fDeleteOld is false because the block is newly allocated and holds nothing to
            // release.
            Marshal.StructureToPtr(pVarBind, result, false);
            variableBindings.list = result;
            variableBindings.len = 1;
        }

        private void SnmpRequest(byte requestType)
        {
            int errorStatus = 0;
            int errorIndex = 0;
            // The request is sent twice with the same list; the checks below examine only the
            // second call's return value, status and index.
            int requestResult = SnmpMgrRequest(session, requestType, ref variableBindings, ref errorStatus, ref errorIndex);
            requestResult = SnmpMgrRequest(session, requestType, ref variableBindings, ref errorStatus, ref errorIndex);
            // SnmpMgrRequest returns zero on failure.
            if (requestResult == 0)
            {
                SnmpUtilVarBindListFree(ref variableBindings);
                throw new Exception("SnmpMgrRequest fault occurred " + "Valores de erro: " + SnmpManager.GetLastError().ToString() + ", outro " + Marshal.GetLastWin32Error());
            }
            else if (errorStatus == 2)
            {
                IntPtr varName = IntPtr.Zero;
                // A pointer-sized slot that SnmpMgrOidToStr fills with the address of a newly
                // allocated string; it is zeroed first so a failed call leaves a null pointer.
                IntPtr namePtr = Marshal.AllocHGlobal(IntPtr.Size);
                Marshal.WriteIntPtr(namePtr, IntPtr.Zero);
                SnmpVarBind bind = (SnmpVarBind)Marshal.PtrToStructure(variableBindings.list, typeof(SnmpVarBind));
                SnmpMgrOidToStr(ref bind.name, namePtr);
                varName = Marshal.ReadIntPtr(namePtr);
                Marshal.FreeHGlobal(namePtr);
                // The text is copied into a managed string before the native buffer is freed.
                String text = Marshal.PtrToStringAnsi(varName);
                SnmpManager.SnmpUtilMemFree(varName);
                SnmpManager.SnmpUtilVarBindListFree(ref variableBindings);

                throw new Exception("SnmpMgrRequest: variable does not exist " + text + "Valores de erro: " + SnmpManager.GetLastError().ToString() + ", outro " + Marshal.GetLastWin32Error());
            }
            else if (errorStatus > 0)
            {
                SnmpManager.SnmpUtilVarBindListFree(ref variableBindings);
                throw new Exception("SnmpMgrRequest fault occurred " + errorStatus + " " + errorIndex + "Valores de erro: " + SnmpManager.GetLastError().ToString() + ", outro " + Marshal.GetLastWin32Error());
            }
            else if (requestType == SNMP_PDU_GET && variableBindings.len != 1)
            {
                // The length is kept before the list is freed, for use in the message.
                uint len1 = variableBindings.len;
                SnmpManager.SnmpUtilVarBindListFree(ref variableBindings);
                throw new Exception("SNMP: unexpected return length " + len1 + "Valores de erro: " + SnmpManager.GetLastError().ToString() + ", outro " + Marshal.GetLastWin32Error());
            }
        }
        private String SnmpVarToString(SnmpVarBind varBind)
        {
            String ret = "";
            // Types that match no case, such as NULL, fall through and return an empty string.
            switch (varBind.value.asnType)
            {
                case ASN_INTEGER:
                    ret = (varBind.value.asnValue.number.ToString() ?? "");
                    break;
                case ASN_OCTETSTRING:
                    // The stated length bounds the copy, so values need no terminator and embedded
                    // NULs survive; ReadOID strips those later.
                    var length = (int)varBind.value.asnValue.str.length;
                    ret = Marshal.PtrToStringAnsi(varBind.value.asnValue.str.stream, length);
                    break;
                case ASN_COUNTER:
                    ret = (varBind.value.asnValue.number.ToString() ?? "");
                    break;
                case ASN_GAUGE:
                    ret = (varBind.value.asnValue.number.ToString() ?? "");
                    break;
                case ASN_IPADDR:
                    byte[] address = new byte[4];
                    Marshal.Copy((IntPtr)varBind.value.asnValue.number, address, 0, 4);
                    ret = address[0] + "." + address[1] + "." + address[2] + "." + address[3];
                    break;
            }
            return ret;
        }
        public String SNMPget(String agent, String community, String oidStr)
        {
            String text;
            try
            {
                // Order matters: the session must be open and the list built before the request is
                // sent.
                SnmpOpen(agent, community);
                SnmpVarBindListCreate(oidStr);
                SnmpRequest(SNMP_PDU_GET);
                // The session is closed before the reply is read; the reply stays in
                // variableBindings, which does not depend on the session.
                SnmpClose();
                // Only the first binding is read; SnmpRequest has already required exactly one.
                SnmpVarBind variable = (SnmpVarBind)Marshal.PtrToStructure(variableBindings.list, typeof(SnmpVarBind));
                text = SnmpVarToString(variable);
                // Frees the list, its OID and any value memory the library placed in it.
                SnmpManager.SnmpUtilVarBindListFree(ref variableBindings);
                return text;
            }
            catch (Exception ex)
            {
                // Closes a session left open when a failure happens after SnmpOpen succeeds; if
                // SnmpClose ran, it has already zeroed the handle.
                if (session != IntPtr.Zero)
                {
                    SnmpMgrClose(session);
                    session = IntPtr.Zero;
                }
                // Rethrows a new Exception with the message only, so the original exception type
                // and stack trace are not kept.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Parses dotted text into an OID whose storage the library allocates; the binding list
        /// then owns it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("mgmtapi.dll", EntryPoint = "SnmpMgrStrToOid", SetLastError = true)]
        public static extern Boolean SnmpMgrStrToOid(String str, ref AsnObjectIdentifier oid);
        [System.Runtime.InteropServices.DllImport("mgmtapi.dll", EntryPoint = "SnmpMgrOidToStr", SetLastError = true)]
        public static extern Boolean SnmpMgrOidToStr(ref AsnObjectIdentifier oid, IntPtr str);
        [System.Runtime.InteropServices.DllImport("mgmtapi.dll", EntryPoint = "SnmpMgrOpen", SetLastError = true)]
        public static extern IntPtr SnmpMgrOpen(String lpAgentAddress, String lpAgentCommunity, int nTimeOut, int nRetries);
        [System.Runtime.InteropServices.DllImport("mgmtapi.dll", EntryPoint = "SnmpMgrClose", SetLastError = true)]
        public static extern Boolean SnmpMgrClose(IntPtr session);
        /// <summary>
        /// Sends the request and replaces the list contents with the reply; returns zero on
        /// failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("mgmtapi.dll", EntryPoint = "SnmpMgrRequest", SetLastError = true)]
        public static extern int SnmpMgrRequest(IntPtr session, byte requestType, ref SnmpVarBindList variableBindings, ref int errorStatus, ref int errorIndex);
        [System.Runtime.InteropServices.DllImport("snmpapi.dll", EntryPoint = "SnmpUtilVarBindFree", SetLastError = true)]
        public static extern void SnmpUtilVarBindFree(IntPtr pVb);
        [System.Runtime.InteropServices.DllImport("snmpapi.dll", EntryPoint = "SnmpUtilMemFree", SetLastError = true)]
        public static extern void SnmpUtilMemFree(IntPtr pMem);
        [System.Runtime.InteropServices.DllImport("snmpapi.dll", EntryPoint = "SnmpUtilMemAlloc", SetLastError = true)]
        public static extern IntPtr SnmpUtilMemAlloc(uint nBytes);
        /// <summary>
        /// Frees every binding in the list and the list array itself.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("snmpapi.dll", EntryPoint = "SnmpUtilVarBindListFree", SetLastError = true)]
        public static extern void SnmpUtilVarBindListFree(ref SnmpVarBindList pVbl);
        [System.Runtime.InteropServices.DllImport("snmpapi.dll", EntryPoint = "SnmpUtilOidFree", SetLastError = true)]
        public static extern void SnmpUtilOidFree(ref AsnObjectIdentifier pOid);
    }
}
