/*
 * Provides one shared Core object through Instance and, from it, one helper object per area:
 * commons, compression, printer rules, cryptography, money, network, time, serialization and mail.
 * Each helper property builds its object on first read, stores it in its field and returns that
 * same object on every later read. Callers therefore share any state held inside a helper, reached
 * as Core.Instance.Mail and so on.
 */
using System;
using EVDEFEN.Commons.Core.CommonsControl;
using EVDEFEN.Commons.Core.CompressControl;
using EVDEFEN.Commons.Core.CriptographyControl;
using EVDEFEN.Commons.Core.MailControl;
using EVDEFEN.Commons.Core.NetworkControl;
using EVDEFEN.Commons.Core.Rules;
using EVDEFEN.Commons.Core.SerializationControl;
using EVDEFEN.Commons.Core.TimeControl;
using EVDEFEN.Commons.Core.TraceControl;
namespace EVDEFEN.Commons.Core
{
	public class Core
	{
		/// <summary>
		/// All nine helper properties follow this pattern: the null check makes creation happen on
		/// the first read, and the field then keeps the object for the life of this Core.
		/// </summary>
		public CommonsControl.Commons Commons
		{
			get
			{
				if (_commons == null)
				{
					_commons = new CommonsControl.Commons();
				}
				return _commons;
			}
		}

		public Compress Compress
		{
			get
			{
				if (_compress == null)
				{
					_compress = new Compress();
				}
				return _compress;
			}
		}

		public PrintersRules PrintersRules
		{
			get
			{
				if (_printersRules == null)
				{
					_printersRules = new PrintersRules();
				}
				return _printersRules;
			}
		}

		public Criptography Criptography
		{
			get
			{
				if (_criptography == null)
				{
					_criptography = new Criptography();
				}
				return _criptography;
			}
		}

		public CommonsControl.Money Money
		{
			get
			{
				if (_money == null)
				{
					_money = new CommonsControl.Money();
				}
				return _money;
			}
		}

		public Network Network
		{
			get
			{
				if (_network == null)
				{
					_network = new Network();
				}
				return _network;
			}
		}

		public TimeManager Time
		{
			get
			{
				if (_timeManager == null)
				{
					_timeManager = new TimeManager();
				}
				return _timeManager;
			}
		}

		public Serialization Serialization
		{
			get
			{
				if (_serialization == null)
				{
					_serialization = new Serialization();
				}
				return _serialization;
			}
		}

		public MailManager Mail
		{
			get
			{
				if (_mail == null)
				{
					_mail = new MailManager();
				}
				return _mail;
			}
		}

		/// <summary>
		/// Static so every read of Instance locks on the same object.
		/// </summary>
		private static object syncRoot = new Object();
		private CommonsControl.Commons _commons = null;
		private Compress _compress = null;
		private PrintersRules _printersRules = null;
		private Criptography _criptography = null;
		private CommonsControl.Money _money = null;
		private Network _network = null;
		private TimeManager _timeManager = null;
		private Serialization _serialization = null;
		private MailManager _mail = null;

		private static Core _instance;
		public static Core Instance
		{
			get
			{
				// The outer check skips the lock once the instance exists. The inner check stops a
				// thread that waited on the lock from building a second Core after another thread
				// already did.
				if (_instance == null)
				{
					lock (syncRoot)
					{
						if (_instance == null)
						{
							_instance = new Core();
						}
						return _instance;
					}
				}
				else
				{
					return _instance;
				}
			}
		}
	}
}
