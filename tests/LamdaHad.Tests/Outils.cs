using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quatevia.Pmsi.LamdaHad.Donnees;
using Quatevia.Pmsi.LamdaHad.Metier;
using Xunit;

// Tout l'état du programme est statique (Moteur, Rep, Suivi) : les tests passent un par un.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LamdaHad.Tests
{
    /// <summary>
    /// Ferme les boîtes de message (fenêtres modales) qu'ouvre l'appel, et note leurs titres.
    /// </summary>
    internal sealed class FermeBoites : IDisposable
    {
        private readonly Timer minuteur = new Timer { Interval = 100 };
        public readonly List<string> Titres = new List<string>();

        public FermeBoites()
        {
            minuteur.Tick += (s, e) =>
            {
                foreach (Form boite in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    Titres.Add(boite.Text);
                    boite.Close();
                }
            };
            minuteur.Start();
        }

        public void Dispose()
        {
            minuteur.Dispose();
        }
    }

    /// <summary>
    /// Jeu de données d'une transmission : base de travail, fichiers archivés et nouveaux.
    /// Séjours : 00012 (deux séquences, R) et 00011 (une séquence, C) sont remplacés, avec les
    /// nouveaux numéros 2 et 1 ; 00013 ne change pas ; 00014 (deux séquences) est à ajouter. Le
    /// nouveau fichier MED porte aussi 00015, que la comparaison MED ne connaît pas.
    /// </summary>
    internal static class Jeu
    {
        public const string Finess = "123456789";
        public const string SchemaBase = "Schema/BaseTravail.sql";

        /// <summary>
        /// Crée un dossier vide (sans point dans le chemin), y place le dossier de travail, la base
        /// et le répertoire courant, et renseigne les réglages comme le fait le démarrage.
        /// </summary>
        public static string Preparer()
        {
            string dossier = Path.Combine(Path.GetTempPath(), "lamdahad_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dossier, "Courant"));
            Directory.SetCurrentDirectory(Path.Combine(dossier, "Courant"));
            Rep.RepTravail = Path.Combine(dossier, "Travail") + Path.DirectorySeparatorChar;
            paramSQLite.baseSQLite = Path.Combine(dossier, "base.db");
            Moteur.ChaineNoFiness = Finess;
            Moteur.ChaineAnnee = "2012";
            Moteur.ChainePeriode = "12";
            Moteur.DossierSauvegardeRecherche = Path.Combine(dossier, "Sauvegardes");
            Moteur.Finness5 = null;
            return dossier;
        }

        public static SQLiteConnection Ouvrir()
        {
            SQLiteConnection cn = new SQLiteConnection("Data Source=" + paramSQLite.baseSQLite);
            cn.Open();
            return cn;
        }

        public static void Executer(SQLiteConnection cn, string texteSql, params object[] valeurs)
        {
            SQLiteCommand sql = cn.CreateCommand();
            sql.CommandText = texteSql;
            for (int i = 0; i < valeurs.Length; i++)
                sql.Parameters.AddWithValue("@p" + i, valeurs[i]);
            sql.ExecuteNonQuery();
        }

        /// <summary>
        /// Base de travail faite du fichier de schéma, avec les lignes du jeu si demandé.
        /// </summary>
        public static void CreerBase(bool avecLignes)
        {
            using (SQLiteConnection cn = Ouvrir())
            {
                Executer(cn, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SchemaBase)));
                if (!avecLignes)
                    return;
                const string insertionRS = "INSERT INTO RS VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p11, @p12, 'STR1')";
                Executer(cn, insertionRS, 1, "R", 2, "00012", "A002", "B002", "0000000012", "01", "001", "SEJOUR 12", 21, "IPP1", "ADM12");
                Executer(cn, insertionRS, 2, "R", 2, "00012", "A003", "B003", "0000000012", "02", "002", "SEJOUR 12", 22, "IPP2", "ADM12");
                Executer(cn, insertionRS, 3, "C", 1, "00011", "A001", "B001", "0000000011", "01", "001", "SEJOUR 11", 23, "IPP3", "ADM11");
                Executer(cn, insertionRS, 4, "A", null, "00014", "A004", "B004", "0000000014", "03", "007", "SEJOUR 14", 24, "IPP4", "ADM14");
                Executer(cn, insertionRS, 5, "A", null, "00014", "A006", "B006", "0000000014", "04", "008", "SEJOUR 14", 25, "IPP5", "ADM14");
                foreach (string admission in new[] { "ADM11", "ADM12", "ADM14" })
                    Executer(cn, "INSERT INTO LEG VALUES (@p0)", admission);
                Executer(cn, "INSERT INTO ENTETE VALUES (@p0)", "STR1");
                Executer(cn, "INSERT INTO comparerMED VALUES (@p0, @p1)", "00011", 1);
                Executer(cn, "INSERT INTO comparerMED VALUES (@p0, @p1)", "00012", 2);
                Executer(cn, "INSERT INTO comparerMED VALUES (@p0, @p1)", "00013", 4);
                for (int i = 0; i < 40; i++)
                    Executer(cn, "INSERT INTO traitemenRapss VALUES (@p0, 'T', '20121231', @p1, '1')", "D" + i, i);
            }
        }

        /// <summary>
        /// Ligne de largeur fixe : des points, et chaque valeur à sa position.
        /// </summary>
        public static string Ligne(int largeur, params object[] positionsEtValeurs)
        {
            char[] ligne = Enumerable.Repeat('.', largeur).ToArray();
            for (int i = 0; i < positionsEtValeurs.Length; i += 2)
                ((string)positionsEtValeurs[i + 1]).CopyTo(0, ligne, (int)positionsEtValeurs[i], ((string)positionsEtValeurs[i + 1]).Length);
            return new string(ligne);
        }

        public static string Rapss(string id, string f62, string f112) { return Ligne(120, 0, "RAPSS", 21, id, 62, f62, 112, f112); }
        public static string Sta(string id, string suite) { return Ligne(20, 0, "STA", 9, id, 15, suite); }
        public static string Leg(string id, string f62, string f112) { return Ligne(40, 0, "LEG", 18, id, 24, f62, 29, f112); }
        public static string Ano(string id) { return Ligne(70, 0, "ANO", 59, id); }
        public static string Med(string id, string f62, string f112) { return Ligne(34, 0, "MED", 17, id, 22, f62, 26, f112); }

        /// <summary>
        /// Fichiers de la transmission archivée (RAPSS, STA, LEG, ANO, MED, EHPA) dans le dossier.
        /// </summary>
        public static void EcrireArchive(string dossier)
        {
            Directory.CreateDirectory(dossier);
            string[][] cles = { new[] { "00012", "A002", "B002" }, new[] { "00012", "A003", "B003" }, new[] { "00011", "A001", "B001" }, new[] { "00013", "A005", "B005" }, new[] { "00014", "A004", "B004" }, new[] { "00014", "A006", "B006" } };
            File.WriteAllLines(Path.Combine(dossier, "RAPSS.txt"), cles.Select(c => Rapss(c[0], c[1], c[2])));
            File.WriteAllLines(Path.Combine(dossier, "STA.txt"), cles.Select(c => Sta(c[0], c[1])));
            File.WriteAllLines(Path.Combine(dossier, "LEG.txt"), cles.Select(c => Leg(c[0], c[1], c[2])));
            File.WriteAllLines(Path.Combine(dossier, "ANO.txt"), new[] { Ano("00012"), Ano("00011"), Ano("00013"), Ano("00014") });
            File.WriteAllLines(Path.Combine(dossier, "MED.txt"), new[] { Med("00014", "A004", "B004"), Med("00012", "A002", "B002"), Med("00011", "A001", "B001"), Med("00012", "A009", "B009"), Med("00013", "A005", "B005") });
            File.WriteAllLines(Path.Combine(dossier, "EHPA.txt"), new[] { "EHPA 1" });
        }

        /// <summary>
        /// Fichiers de la nouvelle transmission dans le répertoire courant : la paire
        /// RPS*.txtin / RPS*.txtout (le RAPSS) et STA, LEG, ANO, MED.
        /// </summary>
        public static void EcrireInterface()
        {
            string[][] cles = { new[] { "00012", "A002", "B002" }, new[] { "00012", "A003", "B003" }, new[] { "00011", "A001", "B001" }, new[] { "00013", "A005", "B005" } };
            File.WriteAllText(Path.Combine(Rep.Courant, "RPS." + Finess + ".2012.12.txtin"), "");
            File.WriteAllLines(Path.Combine(Rep.Courant, "RPS." + Finess + ".2012.12.txtout"), cles.Select(c => Rapss(c[0], c[1], c[2])));
            Moteur.FichierRapssInterface = Path.Combine(Rep.Courant, "RPS." + Finess + ".2012.12.txtout");
            File.WriteAllLines(Moteur.FichierStaInterface, cles.Select(c => Sta(c[0], c[1])));
            File.WriteAllLines(Moteur.FichierLegInterface, cles.Select(c => Leg(c[0], c[1], c[2])));
            File.WriteAllLines(Moteur.FichierAnoInterface, new[] { Ano("00012"), Ano("00011"), Ano("00013") });
            File.WriteAllLines(Moteur.FichierMedInterfaceAnonymise, new[] { Med("00013", "A005", "B005"), Med("00012", "A002", "B002"), Med("00015", "A007", "B007"), Med("00011", "A001", "B001") });
        }
    }
}
