/*
 * Holds process-wide running totals as static double fields, each exposed through a static
 * property with a plain getter and setter and no checks. Callers read and write the totals
 * directly through the properties, and InitCompteurs zeroes every field at once. Because all state
 * is static, every Compteurs instance and every caller see the same values.
 */
namespace Quatevia.Pmsi.LamdaHad.Metier
{
	internal class Compteurs
	{
		/// <summary>
		/// Static fields start at 0.0 by the language default, so totals read before any
		/// InitCompteurs call are already zero. A double holds whole counts exactly up to 2^53.
		/// </summary>
		private static double _nbRpssArchive;

		private static double _nbRpssInterface;

		private static double _nbRpssNouveaux;

		private static double _nbRpssModifies;

		private static double _nbRpssSupprimes;

		private static double _nbAnoHospArchive;

		private static double _nbAnoHospInterface;

		private static double _nbAnoHospModifies;

		private static double _nbMedNouveaux;

		private static double _nbMedModifies;

		private static double _nbMedSupprimes;

		private static double _nbRpssAnnuleRemplace;

		private static double _nbRpssDifferents;

		/// <summary>
		/// Each setter stores the given value as is. Nothing rejects negative or fractional values,
		/// so any increment or other arithmetic on a total is done by the caller.
		/// </summary>
		public static double NbMedNouveaux
		{
			get
			{
				return _nbMedNouveaux;
			}
			set
			{
				_nbMedNouveaux = value;
			}
		}

		public static double NbMedModifies
		{
			get
			{
				return _nbMedModifies;
			}
			set
			{
				_nbMedModifies = value;
			}
		}

		public static double NbMedSupprimes
		{
			get
			{
				return _nbMedSupprimes;
			}
			set
			{
				_nbMedSupprimes = value;
			}
		}

		public static double NbRpssAnnuleRemplace
		{
			get
			{
				return _nbRpssAnnuleRemplace;
			}
			set
			{
				_nbRpssAnnuleRemplace = value;
			}
		}

		public static double NbRpssArchive
		{
			get
			{
				return _nbRpssArchive;
			}
			set
			{
				_nbRpssArchive = value;
			}
		}

		public static double NbRpssInterface
		{
			get
			{
				return _nbRpssInterface;
			}
			set
			{
				_nbRpssInterface = value;
			}
		}

		public static double NbRpssNouveaux
		{
			get
			{
				return _nbRpssNouveaux;
			}
			set
			{
				_nbRpssNouveaux = value;
			}
		}

		public static double NbRpssModifies
		{
			get
			{
				return _nbRpssModifies;
			}
			set
			{
				_nbRpssModifies = value;
			}
		}

		public static double NbRpssSupprimes
		{
			get
			{
				return _nbRpssSupprimes;
			}
			set
			{
				_nbRpssSupprimes = value;
			}
		}

		public static double NbRpssDifferents
		{
			get
			{
				return _nbRpssDifferents;
			}
			set
			{
				_nbRpssDifferents = value;
			}
		}

		public static double NbAnoHospArchive
		{
			get
			{
				return _nbAnoHospArchive;
			}
			set
			{
				_nbAnoHospArchive = value;
			}
		}

		public static double NbAnoHospInterface
		{
			get
			{
				return _nbAnoHospInterface;
			}
			set
			{
				_nbAnoHospInterface = value;
			}
		}

		public static double NbAnoHospModifies
		{
			get
			{
				return _nbAnoHospModifies;
			}
			set
			{
				_nbAnoHospModifies = value;
			}
		}

		/// <summary>
		/// Sets the thirteen totals back to zero before a new run.
		/// </summary>
		public static void InitCompteurs()
		{
			// Writes the backing fields directly rather than going through the setters. Clearing
			// _nbMedSupprimes before _nbMedModifies departs from declaration order but changes
			// nothing, since each assignment stands alone.
			_nbRpssArchive = 0.0;
			_nbRpssInterface = 0.0;
			_nbRpssNouveaux = 0.0;
			_nbRpssModifies = 0.0;
			_nbRpssSupprimes = 0.0;
			_nbAnoHospArchive = 0.0;
			_nbAnoHospInterface = 0.0;
			_nbAnoHospModifies = 0.0;
			_nbMedNouveaux = 0.0;
			_nbMedSupprimes = 0.0;
			_nbMedModifies = 0.0;
			_nbRpssAnnuleRemplace = 0.0;
			_nbRpssDifferents = 0.0;
		}

		/// <summary>
		/// The constructor does nothing, because an instance carries no state and every total lives
		/// in the shared static fields.
		/// </summary>
		public Compteurs()
		{
		}
	}
}
