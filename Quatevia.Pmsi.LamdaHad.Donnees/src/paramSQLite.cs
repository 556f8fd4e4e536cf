namespace Quatevia.Pmsi.LamdaHad.Donnees
{
    /// <summary>
    /// Paramètres de la base de travail SQLite, renseignés au démarrage (réglage BaseSQLite).
    /// </summary>
    public class paramSQLite
    {
        /// <summary>
        /// Chemin du fichier de la base de travail.
        /// </summary>
        public static string baseSQLite = string.Empty;
    }
}
