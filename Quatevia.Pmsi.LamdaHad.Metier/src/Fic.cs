namespace Quatevia.Pmsi.LamdaHad.Metier
{
    /// <summary>
    /// Fichiers du suivi du traitement.
    /// </summary>
    public class Fic
    {
        public static string FichierSuivi
        {
            get { return Rep.Log + "Suivi.txt"; }
        }
    }
}
