/*
 * Holds one printer supply's reading, such as its level, capacity, type, unit and colorant.
 * CalcStatusSupply turns the level and capacity into a percent and stores it in the same field
 * that Percent reads. Negative results act as status codes.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System;
namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class Supply
    {
		#region Variáveis 

		private string _description;
		private string _serialNumber;
		private Enum_TonerTypes _colorantValue;
		private int _colorantIndex;
		private int _maxCapacity;
		private int _type;
		private int _percent;
		private int _level;
		private DateTime _dateTimeRead;
		private string _partNumber;
		private int _unit;

		#endregion

		/// <summary>prtMarkerSuppliesType values (RFC 3805) that the rules assign to Type.</summary>
		public static class SupplyType
		{
			public const int sckDeveloper = 10;
			public const int sckFuser = 15;
			public const int sckTonerCartridge = 21;
			/// <summary>The drum (photoconductor) unit: opc.</summary>
			public const int sckPrintCartridge = 9;
		}

		/// <summary>prtMarkerSuppliesSupplyUnit values that the rules assign to Unit.</summary>
		public static class SupplyUnit
		{
			/// <summary>No unit given (the level is already a percent).</summary>
			public const int sckNone = 0;
		}

		public string PartNumber
		{
			get { return _partNumber; }
			set { _partNumber = value; }
		}

		public DateTime DateTimeRead
		{
			get { return _dateTimeRead; }
			set { _dateTimeRead = value; }
		}

		public int Percent
		{
			// Reading rewrites any negative stored value to -1, so the getter changes the field
			// and every negative code, including -998, reads back as -1.
			get {
				if (_percent < 0) {
					_percent = -1;
				}
				return _percent;
			}
			set { _percent = value; }
		}

		public int Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public string SerialNumber
		{
			get { return _serialNumber; }
			set { _serialNumber = value; }
		}

		public int Level
		{
			get { return _level; }
			set { _level = value; }
		}

		public Enum_TonerTypes ColorantValue
		{
			get { return _colorantValue; }
			set { _colorantValue = value; }
		}

		public int ColorantIndex
		{
			get { return _colorantIndex; }
			set { _colorantIndex = value; }
		}

		public int MaxCapacity
		{
			get { return _maxCapacity; }
			set { _maxCapacity = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public int Unit
		{
			get { return _unit; }
			set { _unit = value; }
		}

		/// <summary>
		/// Colorant starts as UNK and strings start empty, so unread supplies never hold null text.
		/// </summary>
		public Supply() {
			_colorantIndex = 0;
			_maxCapacity = 0;
			_colorantValue = Enum_TonerTypes.UNK;
			_type = 0;
			_percent = 0;
			_serialNumber = "";
			_partNumber = "";
			_level = 0;
			_unit = 0;				
		}

		public int CalcStatusSupply() {
			// Passes true, so the result is the filled share. Assigning the return value replaces
			// what the overload stored, so -998 lands in _percent.
			_percent = CalcStatusSupply(_maxCapacity, _level, true);
			return _percent;
		}

		public int CalcStatusSupply(int maxCapacity, int level, bool isPercentFull ) {

			// A level of zero or below is returned as is, so 0 means empty and negatives pass
			// through as codes.
			if(level <= 0) {
				_percent = level;
				return level;
			}

			if(maxCapacity < 0) {
				_percent = maxCapacity;
				return maxCapacity;
			}

			// A capacity of zero gives no ratio; it is reported as -1, like an unknown one.
			if(maxCapacity == 0) {
				_percent = -1;
				return -1;
			}

			// Integer division truncates: level 37 of 120 gives 3700/120 = 30.
			_percent = Convert.ToInt32((level * 100) / maxCapacity);
			
			// When the level counts what is used, the share is inverted: 30 of 120 gives 25, then
			// 75.
			if (!isPercentFull)
				_percent = 100 - _percent;
						
			// Out of range returns -998, while _percent keeps the raw value, such as 150.
			if (_percent > 100 || _percent < -4)
				return -998;
			
			return _percent;
		}

	}
}
