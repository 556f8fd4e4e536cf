using System.IO;
using System.IO.Compression;

namespace Quatevia.Pmsi.LamdaHad.Metier.Utilite
{
    /// <summary>
    /// Outils de dossiers et d'archives zip.
    /// </summary>
    public class Util
    {
        /// <summary>
        /// Vide les deux dossiers, en les créant s'ils manquent.
        /// </summary>
        public static void NettoyerDossiers(string dossier1, string dossier2)
        {
            foreach (string dossier in new[] { dossier1, dossier2 })
            {
                if (Directory.Exists(dossier))
                    Directory.Delete(dossier, true);
                Directory.CreateDirectory(dossier);
            }
        }

        /// <summary>
        /// Extrait l'archive dans le dossier ; lève une exception si elle manque ou est illisible.
        /// </summary>
        public static void DezipperDossier(string fichierZip, string dossier)
        {
            ZipFile.ExtractToDirectory(fichierZip, dossier);
        }
    }
}
