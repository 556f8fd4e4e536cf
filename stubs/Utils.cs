// Stand-in de la bibliothèque Quatevia.Pmsi.Utils de l'éditeur, qu'aucun registre ne sert :
// seuls les membres appelés par le projet, écrits d'après leurs appelants.
using System;
using System.IO;
using System.Linq;

namespace Quatevia.Pmsi.Utils
{
    public static class Dossier
    {
        /// <summary>
        /// Supprime les fichiers du dossier (les sous-dossiers restent).
        /// </summary>
        public static void SupprimeFichiers(string dossier)
        {
            foreach (string fichier in Directory.GetFiles(dossier))
                File.Delete(fichier);
        }
    }

    public static class Fichiers
    {
        /// <summary>
        /// Rend les fichiers dont le nom ne contient aucune des marques données.
        /// </summary>
        public static string[] ListeFiltree(string[] fichiers, string[] marques)
        {
            return fichiers.Where(f => !marques.Any(m => Path.GetFileName(f).Contains(m))).ToArray();
        }
    }
}
