/*
 * Reads page counters, the serial number, supply levels and printer status from Kyocera devices
 * over SNMP. Counter reading and status both choose a per-model rule object from the lowercased
 * Model name, and both store it in one field. GetStatus reuses that object when it already has the
 * right type, so calling GetCountersList first lets status share the object built there. Supply
 * levels and the fallback general counter are read here from the standard Printer MIB, without the
 * per-model rules. Results and errors are reported through Trace and by appending to FeedBack.
 */
using System.Collections.Generic;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules;
using System;
using System.Diagnostics;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Device subclass whose constructor only sets the manufacturer; everything else is read on
    /// demand from the device at IPAddress using Community.
    /// </summary>
    public class Kyocera : Device
    {
        /// <summary>
        /// Per-model rule object, set by GetCountersList or GetStatus and shared between them, so
        /// its concrete type depends on which ran last.
        /// </summary>
        IKyoceraCounterBehavior _iKyoceraCounterBehavior;
        public Kyocera()
        {
            Manufacturer = Commons.Core.EnumsControl.Enum_Manufacturers.Kyocera;
        }

        /// <summary>
        /// Builds the counter list in three stages: the per-model rule, then a fallback general
        /// counter if the rule returned nothing, then a fix-up that copies Total into Mono.
        /// </summary>
        public override List<Counter> GetCountersList()
        {
            CountersList = new List<Counter>();

            // Exact model names are matched first, and many of them share one rule class. For
            // example "km-3050", "fs-3140mfp" and "2gp-40" all use KyoceraKM1820.
            switch (this.Model.ToLower())
            {
                case "km-2560":
                case "km-2810":
                    _iKyoceraCounterBehavior = new KyoceraKM2560(IPAddress, Community);
                    break;
                case "km-c2525e":
                    _iKyoceraCounterBehavior = new KyoceraKMC3232(IPAddress, Community);
                    break;
                case "km-c3232":
                    _iKyoceraCounterBehavior = new KyoceraKMC3232(IPAddress, Community);
                    break;
                case "km-1820":
                    _iKyoceraCounterBehavior = new KyoceraKM1820(IPAddress, Community);
                    break;
                case "km-3050":
                    _iKyoceraCounterBehavior = new KyoceraKM1820(IPAddress, Community);
                    break;
                case "km-4050":
                    _iKyoceraCounterBehavior = new KyoceraKM1820(IPAddress, Community);
                    break;
                case "fs-c5015n":
                    _iKyoceraCounterBehavior = new KyoceraFSC5015N(IPAddress, Community);
                    break;
                case "fs-c5025n":
                    _iKyoceraCounterBehavior = new KyoceraFSC5015N(IPAddress, Community);
                    break;
                case "fs-3540":
                case "fs-3540mfp":
                    _iKyoceraCounterBehavior = new KyoceraFS3540(IPAddress, Community);
                    break;
                case "fs-1035":
                case "fs-1035mfp":
                    _iKyoceraCounterBehavior = new KyoceraFS1035(IPAddress, Community);
                    break;
                case "fs-c2126mfp":
                    _iKyoceraCounterBehavior = new KyoceraFS2126MFP(IPAddress, Community);
                    break;
                case "fs-3040mfp":
                    _iKyoceraCounterBehavior = new KyoceraFS3040MFP(IPAddress, Community);
                    break;
                case "fs-1135mfp":
                    _iKyoceraCounterBehavior = new KyoceraFS1035(IPAddress, Community);
                    break;
                case "fs-1118mfp":
                    // This rule class is built from the address alone, with no community string.
                    _iKyoceraCounterBehavior = new KyoceraFS1118MFP(IPAddress);
                    break;
                case "fs-3140mfp":
                    _iKyoceraCounterBehavior = new KyoceraKM1820(IPAddress , Community);
                    break;
                case "fs-4200dn":
                case "fs-4100dn":
                    _iKyoceraCounterBehavior = new KyoceraFS4100DN(IPAddress, Community);
                    break;
                case "fs-c5300dn":
                    _iKyoceraCounterBehavior = new KyoceraFSC5015N(IPAddress, Community);
                    break;
                case "fs-1350dn":
                    _iKyoceraCounterBehavior = new KyoceraFS1350DN(IPAddress, Community);
                    break;
                case "fs-1370dn":
                    _iKyoceraCounterBehavior = new KyoceraFS1370DN(IPAddress, Community);
                    break;
                case "ecosys m3550dn":
                case "ecosys p2135dn":
                case "ecosys m3040dn":
                case "ecosys m3040idn":
                case "ecosys m3550idn":
                case "ecosys m2135":
                    _iKyoceraCounterBehavior = new KyoceraECOSYSP2135dn(IPAddress, Community);
                    break;
                case "ecosys m5526cdw":
                    _iKyoceraCounterBehavior = new KyoceraECOSYSM5526CDW(IPAddress, Community);
                    break;
                case "2gp-40":
                    _iKyoceraCounterBehavior = new KyoceraKM1820(IPAddress, Community);
                    break;
                case "2gn-30":
                    _iKyoceraCounterBehavior = new KyoceraKM1820(IPAddress, Community);
                    break;
                case "2da-20":
                    _iKyoceraCounterBehavior = new KyoceraFS3040MFP(IPAddress, Community);
                    break;
                case "fs-4020dn":
                    _iKyoceraCounterBehavior = new KyoceraFS4020DN(IPAddress, Community);
                    break;
                case "taskalfa 500ci":
                case "taskalfa 400ci":
                case "taskalfa 250ci":
                    _iKyoceraCounterBehavior = new KyoceraKMC3232(IPAddress, Community);
                    break;
                case "ecosys ma2100cfx":
                    Trace.Write("Entrou na regra da 'ecosys ma2100cfx'");
                    _iKyoceraCounterBehavior = new KyoceraECOSYSMA2100CFX(IPAddress, Community);
                    break;
                // Unlisted models are matched by substring, in this order: "taskalfa", then
                // "ecosys", then "fs-", then the generic rule. A model containing both "taskalfa"
                // and "fs-" therefore gets the TASKalfa rule.
                default:
                    if (this.Model.ToLower().Contains("taskalfa"))
                    {
                        Trace.Write("Utilizando a regra padrão das TASKalfa");
                        _iKyoceraCounterBehavior = new KyoceraTASKalfaDesfault(IPAddress, Community);
                    }
                    else if (this.Model.ToLower().Contains("ecosys"))
                    {
                        Trace.Write("Utilizando a regra padrão das Ecosys");
                        _iKyoceraCounterBehavior = new KyoceraECOSYSP2135dn(IPAddress, Community);
                    }
                    else if (this.Model.ToLower().Contains("fs-"))
                    {
                        // This is the only rule here that also receives IsColor.
                        _iKyoceraCounterBehavior = new KyoceraFSDefault(IPAddress, IsColor, Community);
                    }
                    else
                    {
                        // An exception from the generic rule's constructor is only traced, and the
                        // field keeps whatever value it had before.
                        try
                        {
                            Trace.Write("Tentando obter pela regra genérica");
                            _iKyoceraCounterBehavior = new KyoceraDefault(IPAddress, Community);
                        }
                        catch (Exception e)
                        {
                            Trace.Write("Ocorreu um erro ao tentar coletar os dados da regra genérica");
                            Trace.Write("Detalhes do erro: ");
                            Trace.Write(e.Message);
                            Trace.Write(e.StackTrace);
                        }
                    }
                    break;
            }

            // The result of the chosen rule replaces the empty list created at the start of the
            // method.
            CountersList = _iKyoceraCounterBehavior.GetCountersList();
            // An empty result from the rule falls back to the single general counter read by
            // GetCountersListDefault.
            if (CountersList.Count == 0)
            {
                CountersList = GetCountersListDefault();
            }

            // Any exception in this fix-up is swallowed, so the list is returned unchanged.
            if (CountersList.Count > 0)
            {
                try
                {
                    Counter c = CountersList.Find(c1 => c1.Type == CounterType.General);
                    if (c.Type == CounterType.General)
                    {
                        // If the General counter has no Mono value, the whole Total is counted as
                        // Mono. For example, Total 5000 with Mono 0 becomes Mono 5000.
                        if (c.Mono == 0)
                        {
                            c.Mono = c.Total;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            return CountersList;
        }
        /// <summary>
        /// Fallback that reads one Printer MIB counter as the General Total. It returns a
        /// one-element list when that Total is above 0. Otherwise it returns an empty list and
        /// appends an error line with the thread id to FeedBack.
        /// </summary>
        private List<Counter> GetCountersListDefault()
        {
            List<Counter> c = new List<Counter>();

            int x = 0;
            bool b = false;

            Counter cGeneral = new Counter(CounterType.General);

            // A reply that does not parse as an int leaves Total at the value the Counter started
            // with.
            b = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out x);
            if (b)
            {
                cGeneral.Total = x;
            }

            if (cGeneral.Total > 0)
            {
                c.Add(cGeneral);
            }
            else
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Erro ao pegar o contador Geral Default da Kyocera.";
            return c;
        }

        /// <summary>
        /// Reads the serial number and logs it to FeedBack with the thread id. Models containing
        /// "fs-c1020mfp" use a single vendor OID. All other models try the standard Printer MIB OID
        /// first and then a second OID.
        /// </summary>
        public override string GetSerialNumber()
        {
            if (this.Model.ToLower().IndexOf("fs-c1020mfp") > -1)
            {
                _serialNumber = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.367.3.2.1.2.1.4.0");
                // The raw reply is passed through ClearSerialNumber before it is returned.
                _serialNumber = ClearSerialNumber(_serialNumber);
                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Serial desta impressora: " + _serialNumber;
                return _serialNumber;
            }
            else
            {
                // The result is stored in the _serialNumber field as well as being returned.
                _serialNumber = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
                _serialNumber = ClearSerialNumber(_serialNumber);

                // The second OID is tried only when the cleaned first reply is empty.
                if (_serialNumber.Length == 0)
                {
                    _serialNumber = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.1347.43.5.1.1.28.1");
                    _serialNumber = ClearSerialNumber(_serialNumber);
                }

                FeedBack += "\r\nThread ID = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ". Serial desta impressora: " + _serialNumber;
                return _serialNumber;
            }
        }

        /// <summary>
        /// Rebuilds _suppliesList in four passes. The first pass discovers the supplies, then their
        /// colorant index, then their color, and finally capacity, type, level and percent. The
        /// first pass fixes the list order, and the later passes rely on the supply at list
        /// position i having table index i + 1.
        /// </summary>
        public override List<Supply> GetSuppliesList()
        {
            this._suppliesList = new List<Supply>();

            // The supply index is appended to this prefix, counting from 1.
            string strOIDd = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int j = 1;

            // Walks the indices 1, 2, 3 and so on. It stops at the first exception or the first
            // empty description, so a gap in the table ends discovery.
            while (true)
            {
                Supply s = new Supply();
                try
                {
                    s.Description = Snmp.ReadOID(IPAddress, Community, strOIDd + j.ToString());
                    // Replaces certain characters in the description before storing it, which also
                    // affects the later keyword matching on the description.
                    s.Description = s.Description.Replace("?", "ç");
                    s.Description = s.Description.Replace("‡", "ç");
                    s.Description = s.Description.Replace("Æ", "ã");
                }
                catch
                {
                    break;
                }
                if (s.Description.Length == 0) break;
                _suppliesList.Add(s);
                j++;
            }

            /* Nome das cores dos consumíveis */
            string strOIDdd = ".1.3.6.1.2.1.43.11.1.1.3.1.";

            // Reads each supply's colorant index. A reply that is missing or not numeric gives
            // index 0, which sends that supply to the description-based color matching below.
            for (int i = 0; i < _suppliesList.Count; i++)
            {
                Supply s = _suppliesList[i];
                try
                {
                    s.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, strOIDdd + Convert.ToString(i + 1)));
                }
                catch
                {
                    s.ColorantIndex = 0;
                }
            }

            // Prefix for the colorant name table, keyed by the colorant index read above rather
            // than by the supply's position.
            string strOID4 = ".1.3.6.1.2.1.43.12.1.1.4.1.";

            for (int i = 0; i < _suppliesList.Count; i++)
            {
                Supply s = _suppliesList[i];
                try
                {
                    // With no colorant index, the color is guessed from the description in this
                    // order: black, cyan, magenta, yellow. Any other description without "waste"
                    // becomes BLACK, and one containing "waste" becomes NONE. For example, "Toner
                    // Container" maps to BLACK.
                    if (s.ColorantIndex == 0)
                    {
                        if (s.Description.ToLower().IndexOf("black") > -1)
                        {
                            s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.BLACK;
                            continue;
                        }

                        else if (s.Description.ToLower().IndexOf("cyan") > -1)
                        {
                            s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.CYAN;
                            continue;
                        }

                        else if (s.Description.ToLower().IndexOf("magenta") > -1)
                        {
                            s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.MAGENTA;
                            continue;
                        }

                        else if (s.Description.ToLower().IndexOf("yellow") > -1)
                        {
                            s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.YELLOW;
                            continue;
                        }

                        else if (s.Description.ToLower().IndexOf("waste") == -1)
                        {
                            s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.BLACK;
                            continue;
                        }

                        else
                        {
                            s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.NONE;
                            continue;
                        }
                    }

                    // Looks up the colorant name by index. Any exception in this pass sets the
                    // color to NONE.
                    string colorantName = Snmp.ReadOID(IPAddress, Community, strOID4 + s.ColorantIndex.ToString());

                    if (colorantName == "")
                    {
                        // An empty name at colorant index 1 is taken as BLACK.
                        if (s.ColorantIndex == 1)
                        {
                            s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.BLACK;
                            continue;
                        }
                        else
                        {
                            if (colorantName.ToLower() == "Black".ToLower()) s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.BLACK;
                            else if (colorantName.ToLower() == "Cyan".ToLower()) s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.CYAN;
                            else if (colorantName.ToLower() == "Magenta".ToLower()) s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.MAGENTA;
                            else if (colorantName.ToLower() == "Yellow".ToLower()) s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.YELLOW;
                        }
                    }
                    else
                    {
                        // The name is compared case-insensitively against the four colors. A name
                        // that matches none of them leaves ColorantValue unchanged.
                        if (colorantName.ToLower() == "Black".ToLower()) s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.BLACK;
                        else if (colorantName.ToLower() == "Cyan".ToLower()) s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.CYAN;
                        else if (colorantName.ToLower() == "Magenta".ToLower()) s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.MAGENTA;
                        else if (colorantName.ToLower() == "Yellow".ToLower()) s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.YELLOW;
                    }
                }
                catch
                {
                    s.ColorantValue = Commons.Core.EnumsControl.Enum_TonerTypes.NONE;
                }
            }

            // These four prefixes are read for each supply at index i + 1. From the way they are
            // used, they hold maximum capacity, level, type and unit.
            string strOID1 = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            string strOID2 = ".1.3.6.1.2.1.43.11.1.1.9.1.";

            string strOID3 = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            string strOID5 = ".1.3.6.1.2.1.43.11.1.1.7.1.";

            for (int i = 0; i < _suppliesList.Count; i++)
            {
                Supply s = _suppliesList[i];
                try
                {
                    s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, strOID1 + Convert.ToString(i + 1)));
                    s.Unit = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, strOID5 + Convert.ToString(i + 1)));

                    // Unit 19 marks the capacity as -2 and later makes Percent equal to the raw
                    // Level.
                    if (s.Unit == 19)
                    {
                        s.MaxCapacity = -2;
                    }
                }
                catch
                {
                    // -999 marks an unreadable capacity. It is also set when the unit read fails
                    // after the capacity has been read.
                    s.MaxCapacity = -999;
                }
                try
                {
                    s.Type = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, strOID3 + Convert.ToString(i + 1)));
                }
                catch
                {
                    // If the type cannot be read, it defaults to 2.
                    s.Type = 2;
                }
                try
                {
                    s.Level = Convert.ToInt32(Snmp.ReadOID(IPAddress, Community, strOID2 + Convert.ToString(i + 1)));
                }
                catch
                {
                    // -999 marks an unreadable level.
                    s.Level = -999;
                }

                // For units other than 19, Percent comes from CalcStatusSupply, which works from
                // the values set above.
                if (s.Unit == 19)
                {
                    s.Percent = s.Level;
                }
                else
                {
                    s.CalcStatusSupply();
                }

                // Models containing "series printer" always use the raw Level as Percent, which
                // overrides the result of CalcStatusSupply.
                if (this.Model.ToLower().IndexOf("series printer") > -1) s.Percent = s.Level;
                s.DateTimeRead = DateTime.Now;
            }
            return this._suppliesList;
        }


        /// <summary>
        /// Fills the alert level and status text, using the model's rule where one exists. If the
        /// level is still Info afterwards, the base Device check gets a turn.
        /// </summary>
        public override void GetStatus(ref Commons.Core.EnumsControl.Enum_AlertsLevels nivel, ref string status)
        {
            Trace.Write("Verificando status da impressora " + this.Model + " - " + this.IPAddress);

            // Resets both outputs so that the final Info check only sees what this call produced.
            nivel = Commons.Core.EnumsControl.Enum_AlertsLevels.Info;
            status = "";
            switch (this.Model.ToLower())
            {
                // The rule object is created only if none exists yet. Any exception from the cast
                // or the status call is ignored.
                case "fs-1118mfp":
                    if (_iKyoceraCounterBehavior == null) _iKyoceraCounterBehavior = new KyoceraFS1118MFP(IPAddress);
                    try
                    {
                        ((KyoceraFS1118MFP)_iKyoceraCounterBehavior).GetStatus(ref nivel, ref status);
                    }
                    catch { }
                    break;

                // For these named ECOSYS models the call is not wrapped in try, so an exception
                // reaches the caller.
                case "ecosys p2135dn":
                case "ecosys m3040dn":
                case "ecosys m3550dn":
                case "ecosys m3040idn":
                case "ecosys m3550idn":
                case "ecosys m2135":
                    if (_iKyoceraCounterBehavior == null) _iKyoceraCounterBehavior = new KyoceraECOSYSP2135dn(IPAddress, Community);
                    Trace.Write("entrou na regra da ECOSYS P2135 dn");
                    ((KyoceraECOSYSP2135dn)_iKyoceraCounterBehavior).GetStatus(ref nivel, ref status);
                    break;
                // For this model the rule object is only replaced and no status is read, so the
                // base status check at the end runs.
                case "fs-1135mfp":
                    Trace.Write("entrou na regra da fs-1135mfp");
                    _iKyoceraCounterBehavior = new KyoceraFS1035(this.IPAddress, this.Community);
                    break;

                default:
                    // The TASKalfa and ECOSYS fallbacks replace the stored object when it has a
                    // different type, then return early. That skips the base status check even
                    // when the level is still Info.
                    if (this.Model.ToLower().Contains("taskalfa"))
                    {
                        Trace.Write("Utilizando a regra padrão das TASKalfa");
                        if (!(_iKyoceraCounterBehavior is KyoceraTASKalfaDesfault)) _iKyoceraCounterBehavior = new KyoceraTASKalfaDesfault(IPAddress, Community);
                        ((KyoceraTASKalfaDesfault)_iKyoceraCounterBehavior).GetStatus(ref nivel, ref status);
                        return;
                    }
                    else if (this.Model.ToLower().Contains("ecosys"))
                    {
                        if (!(_iKyoceraCounterBehavior is KyoceraECOSYSP2135dn)) _iKyoceraCounterBehavior = new KyoceraECOSYSP2135dn(IPAddress, Community);
                        Trace.Write("entrou na regra da ECOSYS P2135 dn");
                        ((KyoceraECOSYSP2135dn)_iKyoceraCounterBehavior).GetStatus(ref nivel, ref status);
                        return;
                    }                    
                    else if (this.Model.ToLower().Contains("fs-"))
                    {
                        Trace.Write("entrou na regra da FS");
                        if (!(_iKyoceraCounterBehavior is KyoceraFSDefault)) _iKyoceraCounterBehavior = new KyoceraFSDefault(IPAddress, IsColor, Community);
                        ((KyoceraFSDefault)_iKyoceraCounterBehavior).GetStatus(ref nivel, ref status);
                    }

                    // Reached by FS models and by all other unmatched models. A KyoceraDefault is
                    // created only when the field is null. Any exception from the cast or the call
                    // is swallowed, which leaves the outputs as they were.
                    if (_iKyoceraCounterBehavior == null) _iKyoceraCounterBehavior = new KyoceraDefault(IPAddress, Community);
                    try
                    {
                        Trace.Write("entrou na regra da default da Kyocera");
                        ((KyoceraDefault)_iKyoceraCounterBehavior).GetStatus(ref nivel, ref status);
                    }
                    catch { }
                    break;
            }

            // The base class status check runs only when no rule raised the level above Info.
            if (nivel == Commons.Core.EnumsControl.Enum_AlertsLevels.Info) base.GetStatus(ref nivel, ref status);
        }
    }
}
