using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Quatevia.Pmsi.LamdaHad.Metier.Tri
{
    /// <summary>
    /// Tris des fichiers after : tri stable (les clés égales gardent leur ordre) sur une tranche de
    /// largeur fixe ; en cas d'exception, un message puis false.
    /// </summary>
    internal class TrierAfter
    {
        public static bool TriRapssAfter()
        {
            return Trier(Rep.Wks + StringsLamdaHad.RapssBefore, Moteur.FichierRapssAfter, 21, 5, false);
        }

        public static bool TriStaAfter()
        {
            return Trier(Rep.Wks + StringsLamdaHad.StaBefore, Moteur.FichierStaAfter, 9, 5, false);
        }

        public static bool TriAnoAfter()
        {
            return Trier(Rep.Wks + StringsLamdaHad.AnoBefore, Moteur.FichierAnoAfter, 59, 5, false);
        }

        /// <summary>
        /// Tri sur la clé de 13 caractères que GenererLegAfter met en tête, écrite sans elle ; sans
        /// fichier d'entrée, le fichier after est vide.
        /// </summary>
        public static bool TriLegAfter()
        {
            return Trier(Rep.Wks + StringsLamdaHad.LegBefore, Moteur.FichierLegAfter, 0, 13, true);
        }

        public static bool TriFicMed(string fic)
        {
            return Trier(fic, Rep.Wks + StringsLamdaHad.FicTrieMedAfter, 17, 5, false);
        }

        private static bool Trier(string source, string cible, int debut, int longueur, bool cleEnTete)
        {
            try
            {
                string[] lignes = cleEnTete && !File.Exists(source) ? new string[0] : File.ReadAllLines(source, Encoding.Default);
                IEnumerable<string> triees = lignes.OrderBy(l => l.Substring(debut, longueur), StringComparer.Ordinal);
                if (cleEnTete)
                    triees = triees.Select(l => l.Substring(longueur));
                File.WriteAllLines(cible, triees, Encoding.Default);
                return true;
            }
            catch (Exception e)
            {
                string message = StringsLamdaHad.MsgErreurTri + source + Environment.NewLine + Environment.NewLine + e.Message;
                MessageBox.Show(message, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }
    }
}
