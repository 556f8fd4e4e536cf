using System;
using System.Windows.Forms;
using Quatevia.Pmsi.LamdaHad.Donnees;
using Quatevia.Pmsi.Utils;
using ControlIntegrite;
namespace Quatevia.Pmsi.LamdaHad.Metier.Versionnalisation
{
    /// <summary>
    /// Classe permettant le calcul de la somme de controle
    /// </summary>
    internal class ControleCnam  
    {
        /// <summary>
        /// Méthode utilisée pour le calcul de la somme de contrôle associé
        /// aux fichiers du dossier Tables
        /// </summary>
        /// <returns>somme de contrôle associée</returns>
        public static string CalcCtlCNAM()
        {
            // The checksum covers these reference tables plus the running executable, so changing,
            // adding or reordering any entry changes the resulting value.
            string[] fichiers = new string[]
                                       {
                                           // Fichiers permettant une gestion simplifiée des dates ambulatoires
                                           Rep.Tables + "TARIF_LISTE_JOURNEES",
                                           Rep.Tables + "TARIF_LISTE_ACTES",

                                           Rep.Tables + "RET_LMDA_LISTE_DIAG",
                                           Rep.Tables + "RET_LMDA_LISTE_DIAG2",
                                           Rep.Tables + "LISTEACTES",
                                           Rep.Tables + "LISTE_RED_CHU",

                                           // Executable
                                           Application.StartupPath + @"\LAMDA.exe"
                                       };
            try
            {
                return UtilPOP.ControlIntegrite.CalculVersion(fichiers); // somme de contrôle du fichier
            }
            catch (Exception e)
            {
                // The original failure is passed on as the cause.
                throw new Exception(@"Somme de contrôle non calculée."
                                    + Environment.NewLine + e.Message,e);
            }
        }
    }
}
