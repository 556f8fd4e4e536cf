using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Quatevia.Pmsi.LamdaHad.Metier;
using Quatevia.Pmsi.LamdaHad.Metier.Archive;
using Xunit;

namespace LamdaHad.Tests
{
    public class ArchiveTests
    {
        /// <summary>
        /// Dossier de sauvegarde avec les trois zips d'une transmission ; rend leur signature (MD5
        /// du contenu de a.txt, de X.zip, puis de b.txt, de X_PAPRICA.zip).
        /// </summary>
        internal static string CreerSauvegardes(string dossier)
        {
            string sources = Path.Combine(dossier, "Sources");
            string baseZip = Path.Combine(Moteur.DossierSauvegardeRecherche, Jeu.Finess + "_2012_12_X");
            Directory.CreateDirectory(Moteur.DossierSauvegardeRecherche);
            Directory.CreateDirectory(Path.Combine(sources, "Signe"));
            Directory.CreateDirectory(Path.Combine(sources, "Paprica"));
            File.WriteAllText(Path.Combine(sources, "Signe", "a.txt"), "contenu a");
            File.WriteAllText(Path.Combine(sources, "Paprica", "b.txt"), "contenu b");
            Jeu.EcrireArchive(Path.Combine(sources, "Lamda"));
            ZipFile.CreateFromDirectory(Path.Combine(sources, "Signe"), baseZip + ".zip");
            ZipFile.CreateFromDirectory(Path.Combine(sources, "Lamda"), baseZip + "_LAMDA.zip");
            ZipFile.CreateFromDirectory(Path.Combine(sources, "Paprica"), baseZip + "_PAPRICA.zip");
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes("contenu acontenu b")).Select(o => o.ToString("x2")));
        }

        [Fact]
        public void RecuperationEntreePAPRICA_rend_la_paire_la_plus_recente_et_sa_coherence()
        {
            Jeu.Preparer();
            string[] noms = { "RPS.1.2012.11.txtin", "RPS.1.2012.11.txtout", "RPS.1.2012.12.txtin", "RPS.1.2013.01.txtout" };
            for (int i = 0; i < noms.Length; i++)
            {
                File.WriteAllText(noms[i], "");
                File.SetCreationTime(noms[i], new DateTime(2013, 1, 1).AddDays(i));
                File.SetLastWriteTime(noms[i], new DateTime(2013, 1, 1).AddDays(i));
            }
            File.WriteAllText("AUTRE.txtout", "");

            FileInfo fichierIn, fichierOut;
            Assert.True(RecupArchive.RecuperationEntreePAPRICA(out fichierIn, out fichierOut));

            Assert.Equal("RPS.1.2012.12.txtin", fichierIn.Name);
            Assert.Equal("RPS.1.2013.01.txtout", fichierOut.Name);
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
            File.WriteAllText(Path.Combine(dossierIn, "ancien.txt"), "");

            Assert.True(RecupArchive.RecuperationArchive(dossierIn, dossierOut));

            Assert.Equal(Path.Combine(Moteur.DossierSauvegardeRecherche, Jeu.Finess + "_2012_12_X"), Moteur.ChaineNomFichierSauvegardeRecherche);
            Assert.Equal(new[] { "ANO.txt", "EHPA.txt", "LEG.txt", "MED.txt", "RAPSS.txt", "STA.txt" },
                Directory.GetFiles(dossierIn).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal("contenu b", File.ReadAllText(Path.Combine(dossierOut, "b.txt")));
        }

        [Fact]
        public void RecuperationArchive_refuse_une_autre_signature_et_un_dossier_de_sauvegarde_absent()
        {
            string dossier = Jeu.Preparer();
            CreerSauvegardes(dossier);
            Moteur.ChaineSignatureArchiveEpmsiRecherche = new string('0', 32);
            using (FermeBoites boites = new FermeBoites())
            {
                Assert.False(RecupArchive.RecuperationArchive(Path.Combine(dossier, "In"), Path.Combine(dossier, "Out")));

                Moteur.DossierSauvegardeRecherche = Path.Combine(dossier, "Absent");
                Assert.False(RecupArchive.RecuperationArchive(Path.Combine(dossier, "In"), Path.Combine(dossier, "Out")));

                Assert.Equal(new[] { "Sélection du fichier de sauvegarde", "Sélection du fichier de sauvegarde" }, boites.Titres);
            }
            Assert.False(Directory.Exists(Path.Combine(dossier, "In")));
        }
    }
}
