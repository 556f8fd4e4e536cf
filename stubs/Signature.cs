// Stand-in de la bibliothèque d'archivage de l'éditeur (Quatevia.Pmsi.Lamda.Metier.Archive) et de
// ControlIntegrite, qu'aucun registre ne sert : une seule somme de contrôle, l'autre nom l'appelle.
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quatevia.Pmsi.Lamda.Metier.Archive
{
    public class Signature
    {
        /// <summary>
        /// MD5 du contenu des fichiers, lus dans l'ordre donné comme un seul flux, en 32 caractères
        /// hexadécimaux minuscules. Un fichier absent lève FileNotFoundException.
        /// </summary>
        public string CalculVersion(string[] fichiers)
        {
            using (MD5 md5 = MD5.Create())
            {
                foreach (string fichier in fichiers)
                {
                    byte[] contenu = File.ReadAllBytes(fichier);
                    md5.TransformBlock(contenu, 0, contenu.Length, null, 0);
                }
                md5.TransformFinalBlock(new byte[0], 0, 0);
                StringBuilder hexa = new StringBuilder();
                foreach (byte octet in md5.Hash)
                    hexa.Append(octet.ToString("x2"));
                return hexa.ToString();
            }
        }
    }
}

namespace ControlIntegrite
{
    public static class UtilPOP
    {
        public static class ControlIntegrite
        {
            public static string CalculVersion(string[] fichiers)
            {
                return new Quatevia.Pmsi.Lamda.Metier.Archive.Signature().CalculVersion(fichiers);
            }
        }
    }
}
