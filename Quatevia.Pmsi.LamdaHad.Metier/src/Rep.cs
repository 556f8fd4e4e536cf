using System.IO;
using System.Windows.Forms;

namespace Quatevia.Pmsi.LamdaHad.Metier
{
    /// <summary>
    /// Dossiers du traitement ; chacun se termine par le séparateur de dossiers, sauf Courant.
    /// </summary>
    public class Rep
    {
        /// <summary>
        /// Dossier de travail (réglage DossierTravail), renseigné au démarrage.
        /// </summary>
        public static string RepTravail = string.Empty;

        /// <summary>
        /// Répertoire courant : paire RPS*.txtin / RPS*.txtout et nouveaux fichiers.
        /// </summary>
        public static string Courant
        {
            get { return Directory.GetCurrentDirectory(); }
        }

        public static string Wks
        {
            get { return RepTravail + "Wks" + Path.DirectorySeparatorChar; }
        }

        public static string Log
        {
            get { return RepTravail + "Log" + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// Dossier Tables à côté de LAMDA.exe.
        /// </summary>
        public static string Tables
        {
            get { return Path.Combine(Application.StartupPath, "Tables") + Path.DirectorySeparatorChar; }
        }
    }
}
