using System;
using System.IO;
using System.Windows.Forms;
using Quatevia.Pmsi.Exceptions;
using Quatevia.Pmsi.LamdaHad.Metier.Utilite;
using Quatevia.Pmsi.Lamda.Metier.Archive;
using Quatevia.Pmsi.Utils;

namespace Quatevia.Pmsi.LamdaHad.Metier.Archive
{
    /// <summary>
    /// Every failure here is reported to the user with a message box and turned into a false return
    /// or an exception, so callers must run on the UI thread.
    /// </summary>
    public class RecupArchive
    {
        /// <summary>
        /// Méthode permettant de récupérer les fichiers in et out associés a un 
        /// exécutable
        /// </summary>
        /// <param name="fichiersIn">premier fichier récupéré</param>
        /// <param name="fichiersOut">second fichier récupéré</param>
        /// <returns>vrai si succès faux sinon</returns>
        public static bool RecuperationEntreePAPRICA(out FileInfo fichiersIn, out FileInfo fichiersOut)
        {
            string repertoireCourant = Rep.Courant + @"\"; // récupération du répertoire courant

            String[] fichiers; // initialisation d'une liste de fichier a analyser 

            FileInfo infoFichiers = null; // initialisation d'un fichier analysé

            string chainePart;
            // Out parameters must be assigned before the try body can return or the catch
            // returns, which is why both are cleared first.
            fichiersIn = null;
            fichiersOut = null;
            try
            {

                chainePart = @"RPS";

                fichiers = Directory.GetFiles(repertoireCourant);

                foreach (String fichier in fichiers)
                {
                    // The same file name can match both tests, since ".txtout" and ".txtin" are
                    // checked independently by substring.
                    if(fichier.Contains(".txtin") && fichier.Contains(chainePart))
                    {
                        infoFichiers = new FileInfo(fichier);
                        if (fichiersIn != null)
                        {
                            // Using >= means that among files with equal creation times the one
                            // listed last wins.
                            if (infoFichiers.CreationTime >= fichiersIn.CreationTime)
                                fichiersIn = infoFichiers;
                        }
                        else
                            fichiersIn = infoFichiers;
                    }

                    if (fichier.Contains(".txtout") && fichier.Contains(chainePart))
                    {
                        infoFichiers = new FileInfo(fichier);
                        if (fichiersOut != null)
                        {
                            if (infoFichiers.CreationTime >= fichiersOut.CreationTime)
                                fichiersOut = infoFichiers;
                        }
                        else
                                fichiersOut = infoFichiers;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                String message = String.Format("Récupération des fichiers impossible : erreur de l'API PAPRICA\r\n {0}", e.Message);
                MessageBox.Show(message, "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }
        /// <summary>
        /// Méthode permettant de vérifier la cohérence (performs a logical analysis)
        /// entre les deux fichiers in et out générés par PAPRICA
        /// </summary>
        /// <param name="fichiersIn">fichier généré par PAPRICA a vérifier </param>
        /// <param name="fichiersOut">fichier généré par PAPRICA a vérifier </param>
        /// <returns></returns>
        public static bool VerifCoherenceEntreePAPRICA(FileInfo fichiersIn, FileInfo fichiersOut)
        {
            String[] valeurIn = null; //chaîne pouvant être récupéré dans l'information fichiersIn
            String[] valeurOut = null; //chaîne pouvant être récupéré dans l'information fichiersOut

            try
            {
                // Splitting on dots makes index 3 the fourth dot-separated part of the full path;
                // a folder name containing dots shifts this index.
                valeurIn = fichiersIn.FullName.Split(new char[] { '.' });

                valeurOut = fichiersOut.FullName.Split(new char[] { '.' });

                // At least five parts are required, so paths with four dots or fewer always count
                // as incoherent.
                if (valeurIn.Length > 4 && valeurOut.Length > 4)
                {
                    if (valeurIn[3] == valeurOut[3])
                        return true;
                    return false;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Méthode permettant de récupérer les fichiers TXT in et TXT out dans les dossier LAMDA/PAPRICA
        /// </summary>
        public static bool RecuperationArchive(string repDestIn, string repDestOut)
        {

            // Cleared first so an exception from the search leaves an empty name rather than the
            // previous one.
            Moteur.ChaineNomFichierSauvegardeRecherche = string.Empty;
            try
            {
                // Only archives named with the run's year and period are searched.
                Moteur.ChaineNomFichierSauvegardeRecherche = SearchBackUpFile(
                   Moteur.ChaineNoFiness,   
                   Moteur.ChaineAnnee,
                   Moteur.ChainePeriode,
                   Moteur.ChaineSignatureArchiveEpmsiRecherche,
                   Moteur.DossierSauvegardeRecherche);
            }

            catch (Exception e)
            {
                String message = "Un problème est survenu lors de la sélection du fichier de sauvegarde de LAMDA.\r\n";
                message = message + @"Le logiciel ne peut pas continuer.";
                message = String.Format(message + @"{0}{0} {1}", Environment.NewLine, e.Message);
                MessageBox.Show(message, @"Sélection du fichier de sauvegarde", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // An empty name means no archive matched; the search throws rather than returns empty
            // in its own failure cases.
            if (Moteur.ChaineNomFichierSauvegardeRecherche == string.Empty)
            {
                MessageBox.Show(@"Le fichier de sauvegarde n'a pas été trouvé ou n'est pas valide. Merci de lancer un autre fichier LAMDA (Le dossier normalement visé est la sauvegarde de LAMDA)", @"Erreur", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            try
            {
                // The stored name has its ".zip" suffix removed, so the pair is rebuilt as
                // "<base>.zip", the archive whose signature matched, and "<base>_PAPRICA.zip".
                String fichierin = Moteur.ChaineNomFichierSauvegardeRecherche + @".zip"; //in
                String fichierout = Moteur.ChaineNomFichierSauvegardeRecherche + @"_PAPRICA.zip"; //out

                // Destination folders are emptied before unzipping so no file from an earlier
                // extraction remains beside the new one.
                Util.NettoyerDossiers(repDestIn, repDestOut);

                Util.DezipperDossier(fichierin, repDestIn);
                Util.DezipperDossier(fichierout, repDestOut);

                return true;
            }
            catch (Exception e)
            {
                String message = String.Format(@"Dézippage des fichiers impossible :{0}{1}", Environment.NewLine, e.Message);
                MessageBox.Show(message, @"Erreur", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// Méthode permettant la recherche du plus récent fichier de sauvegarde associé
        /// aux signatures d'entrée
        /// </summary>
        /// <param name="finess">finess de l'établissement</param>
        /// <param name="annee">année de traitement</param>
        /// <param name="periode">période de traitement</param>
        /// <param name="signature">signature de LAMDA</param>
        /// <param name="dossierSauvegarde">dossier contenant les fichiers de sauvegarde analysés</param>
        /// <returns></returns>
        private static string SearchBackUpFile(string finess, string annee, string periode, string signature, string dossierSauvegarde)
        {
            string filtre;
            string[] listeFichiersSauvegarde;

            // Example: finess "123", year "2012", period "1012" gives the pattern
            // "123_2012_1012_*.zip".
            filtre = finess + "_" + annee +
                                   "_" + periode + "_*.zip";

            if (!Directory.Exists(dossierSauvegarde))
            {
                throw new DossierVideException(@"Le dossier des sauvegardes n'existe pas.
Veuillez vérifier le chemin suivant : " + dossierSauvegarde);
            }

            // The pattern also matches the "_PAPRICA.zip" companions, so each of them is tried as
            // a primary archive too; having no companion of its own, it is then skipped.
            listeFichiersSauvegarde = Directory.GetFiles(dossierSauvegarde, filtre);

            if (listeFichiersSauvegarde.Length == 0)
            {
                throw new RepertoireVideException(@"Aucun fichier de sauvegarde foo LAMDA n'a été répertorié.
Attention : Tous les fichiers de sauvegarde ne peuvent pas être étudiés.
Veuillez vérifier le chemin suivant : " + dossierSauvegarde);
            }

            // Files are checked in ordinal name order, so "<base>.zip" comes before its
            // "_PAPRICA.zip" companion, and the first signature match is returned.
            Array.Sort(listeFichiersSauvegarde, StringComparer.Ordinal);
            return SearchSignatureBackUpListFiles(listeFichiersSauvegarde, signature);

        }

        /// <summary>
        /// Méthode permettant la recherche de la signature contenu des fichiers in & out de PAPRICA
        /// </summary>
        /// <param name="listeFichiersSauvegarde">liste de fichiers de sauvegarde</param>
        /// <param name="laSignature">Signature de LAMDA recherchée</param>
        /// <returns>chemin de la signature reconnue</returns>
        private static string SearchSignatureBackUpListFiles(string[] listeFichiersSauvegarde, string laSignature)
        {
            string fichierZipPaprica;
            string[] allfiles = null;
            string[] files = null;

            //Test de la sauvegarde effectué par LAMDA
            string[] infoPaprica = { ".yrtnoy", "tuon", "11ssxip" };

            // All candidates share this one working folder, so it must be emptied between
            // archives.
            string repTravail = Rep.RepTravail + "DEZ";

            if (!Directory.Exists(repTravail)) Directory.CreateDirectory(repTravail);
            else Dossier.SupprimeFichiers(repTravail);
            foreach (string cheminFichierSauvegarde in listeFichiersSauvegarde)
            {
                try
                {
                    Dossier.SupprimeFichiers(repTravail);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                    // Any failure to clear the working folder aborts the whole search instead of
                    // skipping this candidate.
                    throw new ArgumentException(
                        "Erreur dans le fichier de sauvegarde associé aux archives LAMDA : Le fichier représente un autre type de fichier de sauvegarde", cheminFichierSauvegarde);
                }

                try
                {
                    //déziper le fichier associé à l'archive LAMDA
                    Dossier.SupprimeFichiers(repTravail);
                    Util.DezipperDossier(cheminFichierSauvegarde, repTravail);
                }
                catch (Exception e)
                {
                    Dossier.SupprimeFichiers(repTravail);
                    MessageBox.Show(e.Message);
                    throw new ArgumentException(
                        "Le fichier de sauvegarde n’est pas reconnu comme une archive LAMDA", cheminFichierSauvegarde);
                }

                //déziper le fichier associé à l'input de paprica 
                fichierZipPaprica = cheminFichierSauvegarde.Substring(0, cheminFichierSauvegarde.LastIndexOf(@".zip")) + "_PAPRICA"+ ".zip";
                // sans compagnon PAPRICA (un compagnon lui-même), on passe au candidat suivant
                if (!File.Exists(fichierZipPaprica)) continue;
                try
                {
                    // The companion is unzipped into the same folder, so the signature is computed
                    // over the contents of both archives together.
                    Util.DezipperDossier(fichierZipPaprica, repTravail);
                }
                catch
                {
                    Dossier.SupprimeFichiers(repTravail);
                    throw new ArgumentException(
                        @"Erreur dans le fichier de sauvegarde associé aux archives PAPRICA : Le fichier représente un autre type de fichier de sauvegarde", fichierZipPaprica);
                }


                allfiles = Directory.GetFiles(repTravail);
                //récupération de schéma de sauvegardes

                //on trie les fichiers dans l'ordre alphabetique
                files = Fichiers.ListeFiltree(allfiles, infoPaprica);


                // Sorting gives a fixed file order for the signature, independent of the order the
                // file system lists them.
                Array.Sort<string>(files);

                if (VerifSignList(files, laSignature))
                {

                     //suppression de précaution des fichiers de travail dezipper pour le RecupArchive suivant
                    Dossier.SupprimeFichiers(repTravail);
                    // The returned path has ".zip" removed; the caller appends the suffixes for
                    // both archives.
                    string nomFichierSauvegarde = cheminFichierSauvegarde.Substring(0, cheminFichierSauvegarde.LastIndexOf(@".zip"));
                    return nomFichierSauvegarde;
                }

            }

            const string message = @"Réception : la signature de l'archive LAMDA utilisée pour la préparation des sauvegardes PAPRICA n'a pas été retrouvée.
Vérifier la valeur de la signature de l'archive LAMDA utilisée avec celle utilisée pour la préparation des sauvegardes PAPRICA.
Signatures des sauvegardes PAPRICA trouvées : ";

            // Reached only when every candidate was unpacked without error but none matched the
            // signature.
            throw new Exception(message);
        }

        /// <summary>
        /// Méthode permettant de vérifier si les fichiers d'archive fournies contient la signature recherchée
        /// </summary>
        /// <param name="listeFichiers"></param>
        /// <param name="sNomSignRef"></param>
        /// <returns></returns>
        private static bool VerifSignList(string[] listeFichiers, string sNomSignRef)
        {
            Signature clsignature = new Signature();

            //  Controle paramètres
            if (listeFichiers == null)
            {
                throw new ArgumentNullException(@"Liste de fichiers nulle");
            }
            // Only a 32-character reference is accepted; a null or other length is rejected before
            // any computation.
            if (sNomSignRef == null || sNomSignRef.Length != 32)
            {
                throw new ArgumentNullException(sNomSignRef,
                                                @"Nom du fichier de signature non valide");
            }

            return sNomSignRef == clsignature.CalculVersion(listeFichiers);
        }
    }
}
