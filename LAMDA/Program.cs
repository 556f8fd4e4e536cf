/*
 * Startup code that copies the App.config settings into Moteur, Rep and paramSQLite before the
 * main form opens, so every setting is in place before the first run.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using Quatevia.Pmsi.LamdaHad.Donnees;
using Quatevia.Pmsi.LamdaHad.Metier;

namespace Quatevia.Pmsi.LamdaHad
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            ChargerParametres(ConfigurationManager.AppSettings);
            Application.EnableVisualStyles();
            Application.Run(new FormPrincipale());
        }

        /// <summary>
        /// Reporte les réglages de App.config dans le moteur, les dossiers et la base de travail.
        /// </summary>
        internal static void ChargerParametres(NameValueCollection reglages)
        {
            Moteur.ChaineNoFiness = reglages["NoFiness"];
            Moteur.ChaineAnnee = reglages["Annee"];
            Moteur.ChainePeriode = reglages["Periode"];
            Moteur.ChaineSignatureArchiveEpmsiRecherche = reglages["SignatureArchive"];
            // A relative setting resolves against the current directory at startup. A missing key
            // gives null, which Path.GetFullPath rejects with an exception.
            Moteur.DossierSauvegardeRecherche = Path.GetFullPath(reglages["DossierSauvegarde"]);
            // Trailing slashes are trimmed and exactly one separator is added, so "Travail/" and
            // "Travail" both become "Travail" followed by the separator.
            Rep.RepTravail = Path.GetFullPath(reglages["DossierTravail"]).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            paramSQLite.baseSQLite = Path.GetFullPath(reglages["BaseSQLite"]);
            string finess5 = reglages["Finess5"];
            // A missing or empty setting gives null. Otherwise the value is split on commas
            // exactly as written, with no trimming.
            Moteur.Finness5 = String.IsNullOrEmpty(finess5) ? null : finess5.Split(',');
        }
    }
}
