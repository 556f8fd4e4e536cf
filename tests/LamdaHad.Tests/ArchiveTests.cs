/*
 * Tests for RecupArchive. One checks which RPS .txtin/.txtout pair is taken from the current
 * directory and when a pair counts as coherent. Two others build a save folder of zipped
 * transmissions and check that only the one whose signature matches the setting is extracted. The
 * tests share Moteur's static settings, so each one starts with Jeu.Preparer.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using Quatevia.Pmsi.LamdaHad.Metier;
using Quatevia.Pmsi.LamdaHad.Metier.Archive;
using Xunit;

namespace LamdaHad.Tests
{
    public class ArchiveTests
    {
        /// <summary>
        /// Dossier de sauvegarde avec deux transmissions, chacune <nom>.zip (la transmission
        /// archivée) et <nom>_PAPRICA.zip : A, listée d'abord, d'une autre signature, puis X ; rend
        /// la signature de X (MD5 du contenu de ses fichiers dans l'ordre de leurs noms).
        /// </summary>
        internal static string CreerSauvegardes(string dossier)
        {
            Directory.CreateDirectory(Moteur.DossierSauvegardeRecherche);
            // After the loop these hold X's folders, because X is written last, so the signature
            // computed below covers X only.
            string lamda = null, paprica = null;
            foreach (string nom in new[] { "A", "X" })
            {
                // Both zips of a transmission share this base name. The success test expects this
                // name, without .zip, in ChaineNomFichierSauvegardeRecherche.
                string baseZip = Path.Combine(Moteur.DossierSauvegardeRecherche, Jeu.Finess + "_2012_12_" + nom);
                lamda = Path.Combine(dossier, "Sources", nom, "Lamda");
                paprica = Path.Combine(dossier, "Sources", nom, "Paprica");
                Jeu.EcrireArchive(lamda);
                Directory.CreateDirectory(paprica);
                File.WriteAllText(Path.Combine(paprica, "PAPRICA.txt"), "paprica " + nom);
                ZipFile.CreateFromDirectory(lamda, baseZip + ".zip");
                ZipFile.CreateFromDirectory(paprica, baseZip + "_PAPRICA.zip");
            }
            // The files of both folders are read in ordinal name order and hashed as one stream,
            // matching what Signature.CalculVersion computes for a list in that order.
            byte[] contenu = Directory.GetFiles(lamda).Concat(Directory.GetFiles(paprica))
                .OrderBy(Path.GetFileName, StringComparer.Ordinal).SelectMany(File.ReadAllBytes).ToArray();
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(contenu).Select(o => o.ToString("x2")));
        }

        [Fact]
        public void RecuperationEntreePAPRICA_rend_la_paire_la_plus_recente_et_sa_coherence()
        {
            Jeu.Preparer();
            string[] noms = { "RPS.1.2012.11.txtin", "RPS.1.2012.11.txtout", "RPS.1.2012.12.txtin", "RPS.1.2013.01.txtout" };
            for (int i = 0; i < noms.Length; i++)
            {
                File.WriteAllText(noms[i], "");
                // Each file is one day newer than the one before. So the last .txtin (2012.12) and
                // the last .txtout (2013.01) are the newest of their kind.
                File.SetCreationTime(noms[i], new DateTime(2013, 1, 1).AddDays(i));
                File.SetLastWriteTime(noms[i], new DateTime(2013, 1, 1).AddDays(i));
            }
            // Written last, so it is the newest file of all, yet the assertions expect the RPS
            // .txtout to be chosen.
            File.WriteAllText("AUTRE.txtout", "");

            FileInfo fichierIn, fichierOut;
            Assert.True(RecupArchive.RecuperationEntreePAPRICA(out fichierIn, out fichierOut));

            Assert.Equal("RPS.1.2012.12.txtin", fichierIn.Name);
            Assert.Equal("RPS.1.2013.01.txtout", fichierOut.Name);
            // The month parts 12 and 01 differ, so this pair is expected to be refused. With 12
            // and 12 the pair is accepted, even though the years differ and the .txtout does not
            // exist.
            Assert.False(RecupArchive.VerifCoherenceEntreePAPRICA(fichierIn, fichierOut));
            Assert.True(RecupArchive.VerifCoherenceEntreePAPRICA(fichierIn, new FileInfo("RPS.1.2013.12.txtout")));
        }

        [Fact]
        public void RecuperationArchive_extrait_les_deux_archives_de_la_sauvegarde_signee()
        {
            string dossier = Jeu.Preparer();
            Moteur.ChaineSignatureArchiveEpmsiRecherche = CreerSauvegardes(dossier);
            string dossierIn = Path.Combine(dossier, "In");
            string dossierOut = Path.Combine(dossier, "Out");
            Directory.CreateDirectory(dossierIn);
            // A leftover file in In, which the name list below expects to be gone after
            // extraction.
            File.WriteAllText(Path.Combine(dossierIn, "ancien.txt"), "");

            // The titles of any message boxes raised during the call become the assertion message
            // if the call fails.
            using (FermeBoites boites = new FermeBoites())
                Assert.True(RecupArchive.RecuperationArchive(dossierIn, dossierOut), string.Join(", ", boites.Titres));

            Assert.Equal(Path.Combine(Moteur.DossierSauvegardeRecherche, Jeu.Finess + "_2012_12_X"), Moteur.ChaineNomFichierSauvegardeRecherche);
            Assert.Equal(new[] { "ANO.txt", "EHPA.txt", "LEG.txt", "MED.txt", "RAPSS.txt", "STA.txt" },
                Directory.GetFiles(dossierIn).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal("paprica X", File.ReadAllText(Path.Combine(dossierOut, "PAPRICA.txt")));
        }

        [Fact]
        public void RecuperationArchive_refuse_une_autre_signature_et_un_dossier_de_sauvegarde_absent()
        {
            string dossier = Jeu.Preparer();
            CreerSauvegardes(dossier);
            Moteur.ChaineSignatureArchiveEpmsiRecherche = new string('0', 32);
            using (FermeBoites boites = new FermeBoites())
            {
                // Each of the two refused calls is expected to show exactly one box, both with the
                // same title.
                Assert.False(RecupArchive.RecuperationArchive(Path.Combine(dossier, "In"), Path.Combine(dossier, "Out")));

                Moteur.DossierSauvegardeRecherche = Path.Combine(dossier, "Absent");
                Assert.False(RecupArchive.RecuperationArchive(Path.Combine(dossier, "In"), Path.Combine(dossier, "Out")));

                Assert.Equal(new[] { "Sélection du fichier de sauvegarde", "Sélection du fichier de sauvegarde" }, boites.Titres);
            }
            // In is expected not to exist after the refused calls.
            Assert.False(Directory.Exists(Path.Combine(dossier, "In")));
        }
    }
}
