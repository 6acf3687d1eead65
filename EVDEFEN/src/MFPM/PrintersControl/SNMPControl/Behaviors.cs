using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

// The per-model rules ("behaviours"): a vendor class (HP, Xerox, Kyocera…) keeps the rule it chose
// for the model it read and calls it through these interfaces. Each interface holds the members
// its rules implement and its vendor class calls.
namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>One rule for a whole model (Canon, Honeywell, Epson, Brother).</summary>
    public interface IDeviceModel
    {
        string LoadModel();
        string GetSerialNumber();
        string GetFirmware();
        string GetMacAdress();
        bool GetIsColor();
        bool GetIsScan();
        bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status);
        List<Counter> GetCountersList();
        List<Supply> GetSuppliesList();
    }

    public interface IRicohCounterBehavior
    {
        List<Counter> GetCountersList();
    }

    public interface ILexmarkCounterBehavior
    {
        List<Counter> GetCountersList();
    }

    public interface ISharpCounterBehavior
    {
        List<Counter> GetCountersList();
    }
}

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.RicohModelsRules
{
    public interface IRicohSupplyBehavior
    {
        List<Supply> GetSuppliesList();
    }
}

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public interface IHPCounterBehavior
    {
        List<Counter> GetCountersList();
    }

    public interface IHPSupplyBehavior
    {
        List<Supply> GetSuppliesList();
    }

    public interface IHPSerialBehavior
    {
        string GetSerialNumber();
    }
}

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public interface IXeroxCounterBehavior
    {
        List<Counter> GetCountersList();
    }

    public interface IXeroxSupplyBehavior
    {
        List<Supply> GetSuppliesList();
    }

    /// <summary>A supply rule that can also read the toners alone.</summary>
    public interface IXeroxSupplyBehaviorWithTonerFlag
    {
    }

    /// <summary>The counter rule of a Zebra model (Zebra names it from this namespace).</summary>
    public interface IZebraCounterBehavior
    {
        List<Counter> GetCountersList();
    }
}

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public interface IKyoceraCounterBehavior
    {
        List<Counter> GetCountersList();
    }
}

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KonicaModelsRules
{
    /// <summary>The readings Konica takes from its rules (KonicaDefault, KonicaDefault2, bizhub C454e).</summary>
    public interface IKonica
    {
        string GetModel();
        string GetSerialNumber();
        string GetFirmwareVersion();
        bool GetIsColor();
        TonerLevels GetTonerLevel();
        List<Counter> GetCountersList();
    }
}

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    public interface IOkidataCountersBehavior
    {
        List<Counter> GetCounterssList();
    }

    public interface IOkidataSuppliesBehavior
    {
        List<Supply> GetSuppliesList();
    }
}

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.SamsungModelsRules
{
    public interface ISamsungCounterBehavior
    {
        List<Counter> GetCountersList();
    }

    public interface ISamsungSuppliesBehavior
    {
        List<Supply> GetSuppliesList();
    }
}

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.ToshibaModelsRules
{
    public interface IToshibaCounterBehavior
    {
        List<Counter> GetCountersList();
    }
}

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.PantumModelsRules
{
    public interface IPantumCounterBehavior
    {
        List<Counter> GetCountersList();
    }

    public interface IPantumSupplyBehavior
    {
        List<Supply> GetSuppliesList();
    }
}
