using Quatevia.Pmsi.LamdaHad.Donnees;
using Quatevia.Pmsi.LamdaHad.Metier.Tri;
using System.Collections;
using System.Windows.Forms;

namespace Quatevia.Pmsi.LamdaHad.Metier.Export
{
    /// <summary>
    /// Builds every export file of the correction exchange from the local SQLite correction base
    /// and the interface or archive files. Each step shows its own warning box and returns false on
    /// any exception, so callers only test the boolean.
    /// </summary>
    class CreerFichiersExport
    {

        /// <summary>
        /// Construct file to export.
        /// </summary>
        /// <returns>boolean.</returns>
        public static bool Generer()
        {
            // Order matters: GenererRapssStaAfter sets Moteur.CompteurReindexationRapss, and every
            // Before step numbers its added records from that value, so the after set must be
            // built before the before set.
            if (!GenererAfter())
                return false;

            if (!GenererBefore())
                return false;

            // The correction file is written only when every after and before file has been
            // produced; any earlier failure has already shown its own message and stops the chain
            // here.
            if (!GenererLamdaModif())
                return false;

            return true;
        }

        /// <summary>
        /// Construct the after files to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererAfter()
        {
            if (!GenererRapssStaAfter())
                return false;

            if (!GenererLegAfter())
                return false;

            if (!GenererAnoAfter())
                return false;

            if (!GenererEhpaAfter())
                return false;

            // Without a MED comparison table no after MED file is produced at all.
            if (Moteur.BooleenTableMedComparaisonExiste)
                if (!GenererMedAfter())
                    return false;

            if (!GenererRapssIndexAfter())
                return false;

            return true;
        }

        /// <summary>
        /// Construct the before files to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererBefore()
        {
            if (!GenererRapssStaBefore())
                return false;

            if (!GenererLegBefore())
                return false;

            if (!GenererAnoBefore())
                return false;

            if (!GenererEhpaBefore())
                return false;

            if (Moteur.BooleenTableMedComparaisonExiste)
                if (!GenererMedBefore())
                    return false;

            if (!GenererRapssIndexBefore())
                return false;

            return true;
        }

        /// <summary>
        /// Construct the specific RAPSS and STA after files to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererRapssStaAfter()
        {
            System.Data.SQLite.SQLiteConnection cn = null;
            System.Data.SQLite.SQLiteCommand sql = null;
            System.Data.SQLite.SQLiteDataReader datardr = null;
            System.IO.StreamWriter swRapss = null;
            System.IO.StreamReader srCmcs = null;
            System.IO.StreamReader srStaS14 = null;
            System.IO.StreamWriter swStaS14 = null;

            string strCMCS = null;
            string strStaS14 = null;
            string strFichierOut = null;

            // On détermine les RAPSS et STAS à remplacer ou à annuler
            try
            {
                string strbase = StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd;
                cn = new System.Data.SQLite.SQLiteConnection(strbase);
                cn.Open();
                sql = cn.CreateCommand();
                sql.CommandText = StringsLamdaHad.RequeteRSBefore;
                datardr = sql.ExecuteReader();

                // The before files are written under the workspace folder, not the archive paths
                // used by GenererRapssStaBefore; only the sort step below turns them into the
                // after files.
                string fichierRapssOut = Rep.Wks + StringsLamdaHad.RapssBefore;
                string fichierStaS14Out = Rep.Wks + StringsLamdaHad.StaBefore;

                // ouverture du fichier RAPSS intégral
                srCmcs = new System.IO.StreamReader(Moteur.FichierRapssInterface, System.Text.Encoding.Default);
                // ouverture du fichier RAPSS remplacement / annulation
                swRapss = new System.IO.StreamWriter(fichierRapssOut, false, System.Text.Encoding.Default);

                //ouverture du fichier S14 intégral
                srStaS14 = new System.IO.StreamReader(Moteur.FichierStaInterface, System.Text.Encoding.Default);
                //ouverture du fichier STA remplacement / annulation
                swStaS14 = new System.IO.StreamWriter(fichierStaS14Out, false, System.Text.Encoding.Default);

                // remplace tous les enregistrements RAPSS (et STA correspondants) qui sont dans la table de comparaison de type C, R OU V

                while (datardr.Read())
                {
                    while ((strCMCS = srCmcs.ReadLine()) != null)
                    {
                        // The STA file is read in lockstep with the RAPSS file: line N of one
                        // belongs to line N of the other. Both files must have the same line count
                        // and order, or the wrong STA line is rewritten.
                        strStaS14 = srStaS14.ReadLine();
                        // The RAPSS key is three fixed-width slices: 5 characters at offset 21, 4
                        // at 62 and 4 at 112. They are compared as text against columns 1 to 3, so
                        // a query value with or without leading zeros must match the file exactly.
                        if (strCMCS.Substring(21, 5) == datardr[1].ToString() && strCMCS.Substring(62, 4) == datardr[2].ToString() && strCMCS.Substring(112, 4) == datardr[3].ToString())
                        {

                            // il s'agit d'un remplacement ou d'une annulation : on modifie le NOIP
                            strFichierOut = strCMCS.Substring(0, 21) + datardr[0].ToString().PadLeft(5, '0') + strCMCS.Substring(26);
                            swRapss.WriteLine(strFichierOut);
                            // on adapte également la ligne S14 correspondante
                            strFichierOut = strStaS14.Substring(0, 9) + datardr[0].ToString().PadLeft(5, '0') + strStaS14.Substring(14);
                            swStaS14.WriteLine(strFichierOut);
                            // One output line per query row; the break moves on to the next row
                            // and resumes the file from the line after the match.
                            break;
                        }
                    }
                }

                datardr.Close();

                // The writers are closed here, before sorting, so the sort steps read complete,
                // flushed files; the second Close in finally does nothing more.
                swRapss.Close();
                swStaS14.Close();


                sql.CommandText = StringsLamdaHad.RequeteRSListeAAjouter;
                // on récupère le compteur de réindexation des NOIP de RAPSS (pour MCO) afin de l'utiliser comme base d'incrémentation des NOAJ des nouvelles séquences de RAPSS annulées / remplacées
                Moteur.CompteurReindexationRapss = System.Convert.ToInt32(sql.ExecuteScalar());

                // The RAPSS and STA sorts both run only after the counter is stored, and each
                // stops the chain on failure.
                if (!TrierAfter.TriRapssAfter())
                    return false;

                if (!TrierAfter.TriStaAfter())
                    return false;

                return true;

            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurCreerRSAfter;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (datardr != null)
                    datardr.Close();
                if (srCmcs != null)
                    srCmcs.Close();
                if (swRapss != null)
                    swRapss.Close();
                if (srStaS14 != null)
                    srStaS14.Close();
                if (swStaS14 != null)
                    swStaS14.Close();
                if (cn != null && cn.State == System.Data.ConnectionState.Open)
                    cn.Close();
            }
        }

        /// <summary>
        /// Construct the LEG after files to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererLegAfter()
        {
            System.Data.SQLite.SQLiteConnection cn = null;
            System.Data.SQLite.SQLiteCommand sql = null;
            System.Data.SQLite.SQLiteDataReader datardr = null;
            System.IO.StreamReader CMCSIn = null;
            System.IO.StreamWriter swLEG = null;

            string strCMCSIn = null;

            // On détermine les LEG à remplacer ou à annuler
            try
            {

                string strbase = StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd;
                cn = new System.Data.SQLite.SQLiteConnection(strbase);
                cn.Open();
                sql = cn.CreateCommand();

                string strRequeteSQL = StringsLamdaHad.RequeteRSBefore;
                // Columns 0 to 3 still come from RequeteRSBefore; the appended joins only restrict
                // and multiply its rows, so the query text must end where these joins can follow.
                strRequeteSQL += " join RS rstarget ON "; // On repasse en RS-target pour capter le NEWIPP (qui peut ne pas être rempli sur le RSS-projet ou le RSCOMPL, par exemple en cours de SIF pour les projets
                strRequeteSQL += " rs1.EXTIdentitePresumeeIPP = rstarget.EXTIdentiteDefinitiveIPP ";
                strRequeteSQL += " join LEG leg ON ";
                strRequeteSQL += " rstarget.EXTIdentiteAdmission1Exercice = leg.EXTIdentiteAdmission1Exercice  ";
                strRequeteSQL += " join ENTETE entete ON ";
                strRequeteSQL += " rstarget.EXTIdentiteStructureInfo = entete.EXTIdentiteStructureInfo  ";

                sql.CommandText = strRequeteSQL;
                datardr = sql.ExecuteReader();

                // With no rows the LEG before file is not created at all; TriLegAfter is still
                // called.
                if (datardr.HasRows)
                {
                    string fichierLEGOut = Rep.Wks + StringsLamdaHad.LegBefore;

                    CMCSIn = new System.IO.StreamReader(Moteur.FichierLegInterface, System.Text.Encoding.Default);
                    swLEG = new System.IO.StreamWriter(fichierLEGOut, false, System.Text.Encoding.Default);

                    while (datardr.Read())
                    {
                        while ((strCMCSIn = CMCSIn.ReadLine()) != null)
                        {
                            // The LEG key is 5 characters at offset 18, 4 at offset 24 and 4 at
                            // offset 29, one separator character apart. The same order rule as the
                            // RAPSS loop applies.
                            if (strCMCSIn.Substring(18, 5) == datardr[1].ToString()
                                && strCMCSIn.Substring(24, 4) == datardr[2].ToString()
                                && strCMCSIn.Substring(29, 4) == datardr[3].ToString())
                            {
                                // Préparation de la chaine de mise à jour
                                string BORLEG = datardr[1].ToString().PadLeft(5, '0') + datardr[2].ToString().PadLeft(4, '0') + datardr[3].ToString().PadLeft(4, '0');

                                // After the prefix comes the original line with the 5 characters
                                // at offset 18 replaced by the new identifier.
                                BORLEG = BORLEG + strCMCSIn.Substring(0, 18) +
                                    datardr[0].ToString().PadLeft(5, '0') +
                                    strCMCSIn.Substring(23);

                                swLEG.WriteLine(BORLEG);

                                break;
                            }
                        }
                    }

                }
                datardr.Close();

                // swLEG stays null when the query had no rows, hence the check.
                if (swLEG != null)
                    swLEG.Close();

                if (!TrierAfter.TriLegAfter())
                    return false;

                return true;
            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurCreerLEGAfter;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (datardr != null)
                    datardr.Close();
                if (CMCSIn != null)
                    CMCSIn.Close();

                if (swLEG != null)
                    swLEG.Close();

                if (cn != null && cn.State == System.Data.ConnectionState.Open)
                    cn.Close();
            }
        }

        /// <summary>
        /// Construct the specific ANO after file to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererAnoAfter()
        {
            System.Data.SQLite.SQLiteConnection cn = null;
            System.Data.SQLite.SQLiteCommand sql = null;
            System.Data.SQLite.SQLiteDataReader datardr = null;
            System.IO.StreamWriter swANO = null;
            // ouverture du fichier ANO intégral 
            System.IO.StreamReader CMCSIn = null;

            string strCMCSIn = null;
            string fichierOut = null;

            // On détermine les ANO à remplacer ou à annuler
            try
            {
                // Ouverture de la base qui contient le mapping IPP anciens / nouveaux
                string strbase = StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd;
                cn = new System.Data.SQLite.SQLiteConnection(strbase);
                cn.Open();

                // On récupère la liste des IPP à remplacer / annuler
                sql = cn.CreateCommand();
                string texteSQL = StringsLamdaHad.RequeteANOBefore;
                // GroupByANOBefore groups on the record sequence so the same record is not
                // produced several times when a stay spans several modes.
                texteSQL += StringsLamdaHad.GroupByANOBefore;
                sql.CommandText = texteSQL;

                datardr = sql.ExecuteReader();

                // ouverture du fichier ANO intégral 
                CMCSIn = new System.IO.StreamReader(Moteur.FichierAnoInterface, System.Text.Encoding.Default);

                // calcul des noms de fichier de sortie
                string fichierANOOut = Rep.Wks + StringsLamdaHad.AnoBefore;

                // ouverture du fichier ANO en écriture pour remplacement / annulation
                swANO = new System.IO.StreamWriter(fichierANOOut, false, System.Text.Encoding.Default);

                // on attend de trouver le bon poste dans le fichier RAW de dates
                while (datardr.Read())
                {
                    // Same ordering rule as the RAPSS loop: rows must follow file order, and an
                    // unmatched row exhausts the file.
                    while ((strCMCSIn = CMCSIn.ReadLine()) != null)
                    {
                        if (strCMCSIn.Substring(59, 5) == datardr[1].ToString())
                        {

                            fichierOut = strCMCSIn.Substring(0, 59) + datardr[0].ToString().PadLeft(5, '0') + strCMCSIn.Substring(64);
                            swANO.WriteLine(fichierOut);
                            break;
                        }
                    }
                }

                // Closed before TriAnoAfter so the sort sees the complete file.
                swANO.Close();

                if (!TrierAfter.TriAnoAfter())
                    return false;

                return true;
            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurCreerANOAfter;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (datardr != null)
                    datardr.Close();
                if (swANO != null)
                    swANO.Close();
                if (CMCSIn != null)
                    CMCSIn.Close();

                if (cn != null && cn.State == System.Data.ConnectionState.Open)
                    cn.Close();

            }
        }

        /// <summary>
        /// Construct the specific EHPA after file to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererEhpaAfter()
        {
            try
            {
                if (System.IO.File.Exists(Moteur.FichierEhpaArchive))
                {
                    // File.Copy without overwrite throws if the after file already exists, which
                    // ends the export with the warning below.
                    System.IO.File.Copy(Moteur.FichierEhpaArchive, Moteur.FichierEhpaAfter);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurCreerEHPAAfter;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;

            }
        }

        /// <summary>
        /// Construct the specific MED after file to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererMedAfter()
        {
            System.Data.SQLite.SQLiteConnection cn = null;
            System.Data.SQLite.SQLiteCommand sql = null;
            System.Data.SQLite.SQLiteDataReader datardr = null;
            System.IO.StreamWriter swMED = null;
            System.IO.StreamReader MEDIn = null;

            string strCMCSIn = null;
            string fichierOut = null;
            Hashtable hashEhpa = new Hashtable();
            string noiAnonymise = null;

            try
            {

                // on teste s'il existe un fichier MED intégral afin de pouvoir le mettre à jour
                if (!System.IO.File.Exists(Moteur.FichierMedInterfaceAnonymise))
                {
                    // No MED interface file is not an error; the after MED file is then simply not
                    // written.
                    return true;
                }

                // Ouverture de la base qui contient le mapping IPP anciens / nouveaux
                string strbase = StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd;
                cn = new System.Data.SQLite.SQLiteConnection(strbase);
                cn.Open();

                // On récupère la liste des IPP à remplacer / annuler
                sql = cn.CreateCommand();
                string texteSQL = StringsLamdaHad.RequeteEHPABefore;
                sql.CommandText = texteSQL;
                datardr = sql.ExecuteReader();

                while (datardr.Read())
                {
                    // Hashtable.Add throws on a duplicate key, so RequeteEHPABefore must return
                    // each old value in column 0 once.
                    hashEhpa.Add(datardr[0].ToString(), datardr[1].ToString());
                }

                // The interface file is sorted in place before reading; TrierFicMed replaces it
                // with its sorted copy.
                if (!TrierFicMed(Moteur.FichierMedInterfaceAnonymise))
                    return false;

                // ouverture du fichier MED intégral 
                MEDIn = new System.IO.StreamReader(Moteur.FichierMedInterfaceAnonymise, System.Text.Encoding.Default);

                // calcul des noms de fichier de sortie
                string fichierOutAnonymise = Moteur.FichierMedAfter;

                // ouverture du fichier MED en écriture pour remplacement / annulation
                swMED = new System.IO.StreamWriter(fichierOutAnonymise, false, System.Text.Encoding.Default);

                noiAnonymise = string.Empty;

                while ((strCMCSIn = MEDIn.ReadLine()) != null)
                {

                    // on traite sur l'index unique NEIP12PZZ mais on remplace le NEIP12
                    noiAnonymise = strCMCSIn.Substring(17, 5);

                    // seuls les identifiants que rend la requête de mapping sont écrits, comme pour le before
                    if (hashEhpa.Contains(noiAnonymise))
                    {
                        fichierOut = strCMCSIn.Substring(0, 17) + hashEhpa[noiAnonymise].ToString().PadLeft(5, '0') + strCMCSIn.Substring(22);
                        swMED.WriteLine(fichierOut);
                    }

                }

                return true;
            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurCreerMEDAfter;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (datardr != null)
                    datardr.Close();
                if (swMED != null)
                    swMED.Close();
                if (MEDIn != null)
                    MEDIn.Close();

                if (cn != null && cn.State == System.Data.ConnectionState.Open)
                    cn.Close();
            }
        }

        /// <summary>
        /// Construct the specific RAPSS INDEX after file to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererRapssIndexAfter()
        {
            System.Data.SQLite.SQLiteConnection cn = null;
            System.Data.SQLite.SQLiteCommand sql = null;
            System.Data.SQLite.SQLiteDataReader datardr = null;
            System.IO.StreamWriter swRapssIndex = null;

            string fichier = null;

            // On détermine les RAPSS Index à remplacer ou à annuler
            try
            {

                string strbase = StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd;
                cn = new System.Data.SQLite.SQLiteConnection(strbase);
                cn.Open();
                sql = cn.CreateCommand();
                string strRequeteSQL = StringsLamdaHad.RequeteRSIndex;
                strRequeteSQL += StringsLamdaHad.OrderByRSINdex;
                sql.CommandText = strRequeteSQL;
                datardr = sql.ExecuteReader();

                //calcul des noms de fichier de sortie
                string FichierRapssIndexOut = Moteur.FichierRapssIndexAfter;

                // ouverture du fichier RAPSS Index en écriture pour remplacement / annulation
                swRapssIndex = new System.IO.StreamWriter(FichierRapssIndexOut, false, System.Text.Encoding.Default);

                // Entête
                swRapssIndex.WriteLine(StringsLamdaHad.EnteteRapssIndex);

                // remplace tous les enregistrements RAPSS qui sont dans la table de comparaison de type C, R OU V
                while (datardr.Read())
                {
                    // Assemblage des valeurs avec les formats

                    fichier = datardr[0].ToString().PadLeft(10, '0') +
                              StringsLamdaHad.Separator +
                              datardr[1].ToString().PadLeft(20, '0') +
                              StringsLamdaHad.Separator +
                              datardr[2].ToString().PadLeft(10, '0') +
                              StringsLamdaHad.Separator +
                              datardr[3].ToString().PadLeft(2, '0') +
                              StringsLamdaHad.Separator +
                              datardr[4].ToString().PadLeft(3, '0') +
                              StringsLamdaHad.Separator +
                              datardr[5];

                    swRapssIndex.WriteLine(fichier);

                }


                return true;
            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurCreerIndexRSAfter;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (datardr != null)
                    datardr.Close();
                if (swRapssIndex != null)
                    swRapssIndex.Close();
                if (cn != null && cn.State == System.Data.ConnectionState.Open)
                    cn.Close();
            }
        }

        /// <summary>
        /// Construct the specific RAPSS and STA before files to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererRapssStaBefore()
        {
            System.Data.SQLite.SQLiteConnection cn = null;
            System.Data.SQLite.SQLiteCommand sql = null;
            System.Data.SQLite.SQLiteDataReader datardr = null;
            System.IO.StreamReader srCmcs = null;
            System.IO.StreamWriter swRapss = null;
            System.IO.StreamReader srStaS14 = null;
            System.IO.StreamWriter swStaS14 = null;

            string strCMCS = null;
            string strStaS14 = null;
            string strFichierOut = null;
            int compteur = 0;
            int NOAJ = 0;
            string Clef = null;

            // On détermine les RAPSS et STAS à remplacer ou à annuler
            try
            {
                string strbase = StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd;
                cn = new System.Data.SQLite.SQLiteConnection(strbase);
                cn.Open();
                sql = cn.CreateCommand();
                sql.CommandText = StringsLamdaHad.RequeteRSBefore;
                datardr = sql.ExecuteReader();

                // ouverture du fichier RAPSS intégral
                srCmcs = new System.IO.StreamReader(Moteur.FichierRapssArchive, System.Text.Encoding.Default);
                // ouverture du fichier RAPSS remplacement / annulation
                swRapss = new System.IO.StreamWriter(Moteur.FichierRapssBefore, false, System.Text.Encoding.Default);

                //ouverture du fichier S14 intégral
                srStaS14 = new System.IO.StreamReader(Moteur.FichierStaArchive, System.Text.Encoding.Default);
                //ouverture du fichier STA remplacement / annulation
                swStaS14 = new System.IO.StreamWriter(Moteur.FichierStaBefore, false, System.Text.Encoding.Default);

                // remplace tous les enregistrements RAPSS (et STA correspondants) qui sont dans la table de comparaison de type C, R OU V

                while (datardr.Read())
                {
                    while ((strCMCS = srCmcs.ReadLine()) != null)
                    {
                        strStaS14 = srStaS14.ReadLine();
                        // Same key slices and ordering rule as in GenererRapssStaAfter, but read
                        // from the archive files.
                        if (strCMCS.Substring(21, 5) == datardr[1].ToString() && strCMCS.Substring(62, 4) == datardr[2].ToString() && strCMCS.Substring(112, 4) == datardr[3].ToString())
                        {

                            // il s'agit d'un remplacement ou d'une annulation : on modifie le NOIP
                            strFichierOut = strCMCS.Substring(0, 21) + datardr[0].ToString().PadLeft(5, '0') + strCMCS.Substring(26);
                            swRapss.WriteLine(strFichierOut);
                            // on adapte également la ligne S14 correspondante
                            strFichierOut = strStaS14.Substring(0, 9) + datardr[0].ToString().PadLeft(5, '0') + strStaS14.Substring(14);
                            swStaS14.WriteLine(strFichierOut);
                            compteur++;
                            break;
                        }
                    }
                }

                // on transmet le compteur de RAPSS annulés / remplacés à l'objet Compteurs afin de l'afficher en sortie de process
                Compteurs.NbRpssAnnuleRemplace = compteur;
                datardr.Close();

                // Both archive readers are reopened for the second pass because the first pass may
                // have read them to the end.
                srCmcs.Close();
                srStaS14.Close();



                // on récupère les RAPSS à insérer (nouveaux séjours remplacés / annulés)
                sql.CommandText = StringsLamdaHad.RequeteRSListeAAjouter;
                datardr = sql.ExecuteReader();

                // ouverture du fichier RAPSS intégral
                srCmcs = new System.IO.StreamReader(Moteur.FichierRapssArchive, System.Text.Encoding.Default);
                // ouverture du fichier S14 intégral
                srStaS14 = new System.IO.StreamReader(Moteur.FichierStaArchive, System.Text.Encoding.Default);

                // Clef and strClef group consecutive rows with the same column 1 value under one
                // NOAJ.
                Clef = string.Empty;
                string strClef = string.Empty;
                int compteur2 = 0;
                NOAJ = 0;

                while (datardr.Read())
                {
                    while ((strCMCS = srCmcs.ReadLine()) != null)

                    {
                        strStaS14 = srStaS14.ReadLine();

                        if (strCMCS.Substring(21, 5) == datardr[1].ToString() && strCMCS.Substring(62, 4) == datardr[2].ToString() && strCMCS.Substring(112, 4) == datardr[3].ToString())
                        {

                            // il s'agit d'un un enregistrement à ajouter : on loge le NOAJ dans un compteur de séquence
                            Clef = datardr[1].ToString();
                            // A new number is issued only when column 1 changes from the previous
                            // matched row. For example, with a base of 120 and keys A, A, B, the
                            // lines get 00121, 00121 and 00122. Rows of one key must therefore be
                            // consecutive.
                            if (Clef != strClef)
                            {
                                compteur2++;
                                NOAJ = Moteur.CompteurReindexationRapss + compteur2;
                            }

                            // The generated NOAJ replaces the identifier at offset 21 of RAPSS and
                            // offset 9 of STA, padded to 5 digits.
                            strFichierOut = strCMCS.Substring(0, 21) + NOAJ.ToString().PadLeft(5, '0') + strCMCS.Substring(26);
                            swRapss.WriteLine(strFichierOut);
                            strStaS14 = strStaS14.Substring(0, 9) + NOAJ.ToString().PadLeft(5, '0') + strStaS14.Substring(14);
                            swStaS14.WriteLine(strStaS14);
                            compteur++;
                            strClef = datardr[1].ToString();

                            // Attention : Comme le RS éclaté peut comporter un df-acte sur plusieurs lignes dans certains cas complexes (plus de 4 actes), il faut ne pas réinitialiser le déroulement de la lecture du fichier STINPUT dans cette boucle tant que la ligne RS éclaté suivante ne comistre pas du RSA / FPMSI nouveaux ; si on recommence à la première ligne de STINPUT tant qu'il n'y a pas eu de changement d'IPP, on édite plusieurs fois le même contenu
                            break;
                        }
                    }
                }

                return true;

            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurCreerRSBefore;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (datardr != null)
                    datardr.Close();
                if (srCmcs != null)
                    srCmcs.Close();
                if (swRapss != null)
                    swRapss.Close();
                if (srStaS14 != null)
                    srStaS14.Close();
                if (swStaS14 != null)
                    swStaS14.Close();
                if (cn != null && cn.State == System.Data.ConnectionState.Open)
                    cn.Close();
            }
        }

        /// <summary>
        /// Construct the LEG Before file to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererLegBefore()
        {
            System.Data.SQLite.SQLiteConnection cn = null;
            System.Data.SQLite.SQLiteCommand sql = null;
            System.Data.SQLite.SQLiteDataReader datardr = null;
            System.IO.StreamReader fiCmcsIn = null;
            System.IO.StreamWriter swLEG = null;

            string strCMCSIn = null;
            string Fichier = null;

            // On détermine les LEG à remplacer ou à annuler
            try
            {
                string strbase = StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd;
                cn = new System.Data.SQLite.SQLiteConnection(strbase);
                cn.Open();
                sql = cn.CreateCommand();
                string strRequeteSQL = StringsLamdaHad.RequeteRSBefore;
                strRequeteSQL += " join RS rstarget ON "; // On repasse en RS-target pour capter le NEWIPP (qui peut ne pas être rempli sur le RSS-projet ou le RSCOMPL, par exemple en cours de SIF pour les projets)
                strRequeteSQL += " rs1.EXTIdentitePresumeeIPP = rstarget.EXTIdentiteDefinitiveIPP ";
                strRequeteSQL += " join LEG leg ON ";
                strRequeteSQL += " rstarget.EXTIdentiteAdmission1Exercice = leg.EXTIdentiteAdmission1Exercice  ";
                strRequeteSQL += " join ENTETE entete ON ";
                strRequeteSQL += " rstarget.EXTIdentiteStructureInfo = entete.EXTIdentiteStructureInfo  ";

                sql.CommandText = strRequeteSQL;
                datardr = sql.ExecuteReader();

                // Unlike the after step, the before LEG file is always created, even when both
                // queries return nothing.
                swLEG = new System.IO.StreamWriter(Moteur.FichierLegBefore, false, System.Text.Encoding.Default);

                if (datardr.HasRows)
                {
                    string fichierLEGIn = Moteur.FichierLegArchive;

                    fiCmcsIn = new System.IO.StreamReader(fichierLEGIn, System.Text.Encoding.Default);

                    while (datardr.Read())
                    {
                        while ((strCMCSIn = fiCmcsIn.ReadLine()) != null)
                        {
                            if (strCMCSIn.Substring(18, 5) == datardr[1].ToString()
                                && strCMCSIn.Substring(24, 4) == datardr[2].ToString()
                                && strCMCSIn.Substring(29, 4) == datardr[3].ToString())
                            {
                                // Before lines carry no sort-key prefix; only the identifier at
                                // offset 18 is replaced.
                                Fichier = strCMCSIn.Substring(0, 18) +
                                    datardr[0].ToString().PadLeft(5, '0') +
                                    strCMCSIn.Substring(23);

                                swLEG.WriteLine(Fichier);

                                break;
                            }
                        }
                    }

                }

                datardr.Close();

                // Closed and reopened below so the added-records pass starts again at the first
                // archive line.
                if (fiCmcsIn != null)
                    fiCmcsIn.Close();

                // Traitement de la liste des LEG à ajouter

                strRequeteSQL = StringsLamdaHad.RequeteRSListeAAjouter;
                // Same joins as the first query so the rows keep the column layout and the key
                // slices used below.
                strRequeteSQL += " join RS rstarget ON "; // On repasse en RS-target pour capter le NEWIPP (qui peut ne pas être rempli sur le RSS-projet ou le RSCOMPL, par exemple en cours de SIF pour les projets)
                strRequeteSQL += " rs1.EXTIdentitePresumeeIPP = rstarget.EXTIdentiteDefinitiveIPP ";
                strRequeteSQL += " join LEG leg ON ";
                strRequeteSQL += " rstarget.EXTIdentiteAdmission1Exercice = leg.EXTIdentiteAdmission1Exercice  ";
                strRequeteSQL += " join ENTETE entete ON ";
                strRequeteSQL += " rstarget.EXTIdentiteStructureInfo = entete.EXTIdentiteStructureInfo  ";


                sql.CommandText = strRequeteSQL;
                datardr = sql.ExecuteReader();

                fiCmcsIn = new System.IO.StreamReader(Moteur.FichierLegArchive, System.Text.Encoding.Default);

                string idRef = string.Empty;
                string idPrec = string.Empty;
                int compteur2 = 0;
                int NOAJ = 0;

                if (datardr.HasRows)
                {
                    while (datardr.Read())
                    {
                        while ((strCMCSIn = fiCmcsIn.ReadLine()) != null)
                        {
                            if (strCMCSIn.Substring(18, 5) == datardr[1].ToString()
                                && strCMCSIn.Substring(24, 4) == datardr[2].ToString()
                                && strCMCSIn.Substring(29, 4) == datardr[3].ToString())
                            {

                                // Attention : on doit rester boucler sur le fichier LEG en entrée tant que le NOAJ reste identique pour le IPP.

                                idRef = datardr[1].ToString();

                                // Numbering follows the RAPSS before rule: one number per run of
                                // identical column 1 values, equal to the base plus the run index.
                                if (idRef != idPrec)
                                {
                                    compteur2++;
                                    NOAJ = Moteur.CompteurReindexationRapss + compteur2;
                                }

                                Fichier = strCMCSIn.Substring(0, 18) +
                                NOAJ.ToString().PadLeft(5, '0') +
                                strCMCSIn.Substring(23);

                                swLEG.WriteLine(Fichier);

                                idPrec = datardr[1].ToString();
                                break;
                            }
                        }
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurCreerLEGBefore;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (datardr != null)
                    datardr.Close();
                if (fiCmcsIn != null)
                    fiCmcsIn.Close();

                if (swLEG != null)
                    swLEG.Close();

                if (cn != null && cn.State == System.Data.ConnectionState.Open)
                    cn.Close();
            }
        }

        /// <summary>
        /// Construct the specific ANO before file to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererAnoBefore()
        {
            System.Data.SQLite.SQLiteConnection cn = null;
            System.Data.SQLite.SQLiteCommand sql = null;
            System.Data.SQLite.SQLiteDataReader datardr = null;
            System.IO.StreamWriter swANO = null;
            // ouverture du fichier ANO archivé 
            System.IO.StreamReader CMCSIn = null;

            string strCMCSIn = null;
            string strFichier = null;
            int compteur = 0;
            int NOAJ = 0;

            // On détermine les ANO à remplacer ou à annuler
            try
            {
                // Ouverture de la base qui contient le mapping IPP anciens / nouveaux
                string strbase = StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd;
                cn = new System.Data.SQLite.SQLiteConnection(strbase);
                cn.Open();

                // On récupère la liste des IPP à remplacer / annuler
                sql = cn.CreateCommand();
                // compteur est le N° de séquence de lenregistrement
                string texteSQL = StringsLamdaHad.RequeteANOBefore;
                // on groupe sur la séquence d'enregistrement afin de ne pas générer plusieurs fois le même RS dans un environnement multi modalités
                texteSQL += StringsLamdaHad.GroupByANOBefore;
                sql.CommandText = texteSQL;

                datardr = sql.ExecuteReader();

                // ouverture du fichier ANO intégral 
                CMCSIn = new System.IO.StreamReader(Moteur.FichierAnoArchive, System.Text.Encoding.Default);

                // calcul des noms de fichier de sortie
                string fichierANOOut = Moteur.FichierAnoBefore;

                // ouverture du fichier ANO en écriture pour remplacement / annulation
                swANO = new System.IO.StreamWriter(fichierANOOut, false, System.Text.Encoding.Default);

                // on attend de trouver le bon poste dans le fichier RAW de dates
                while (datardr.Read())
                {
                    while ((strCMCSIn = CMCSIn.ReadLine()) != null)
                    {
                        if (strCMCSIn.Substring(59, 5) == datardr[1].ToString())
                        {

                            strFichier = strCMCSIn.Substring(0, 59) + datardr[0].ToString().PadLeft(5, '0') + strCMCSIn.Substring(64);
                            swANO.WriteLine(strFichier);
                            break;
                        }
                    }
                }

                // The archive reader is closed here so the added pass can reopen it from the
                // start.
                CMCSIn.Close();
                datardr.Close();

                // L'approche ci-dessus fonctionne parfaitement pour des items de ANO qui sont présent 1 fois, mais pas pour des items de ANO qui sont présents plusieurs fois (explosion de la liste des RS-before)
                // On refait donc la même approche pour ceux qui sont dans la liste des RS devant être ajoutés 

                // on récupère les RAPSS à insérer (nouveaux séjours remplacés / annulés)
                texteSQL = StringsLamdaHad.RequeteANOListeAAjouter;
                texteSQL += StringsLamdaHad.GroupByANOBefore;
                sql.CommandText = texteSQL;
                datardr = sql.ExecuteReader();

                // ouverture du fichier ANO intégral 
                CMCSIn = new System.IO.StreamReader(Moteur.FichierAnoArchive, System.Text.Encoding.Default);

                // Added ANO lines are numbered per matched line, not per key change. For example,
                // with a base of 120 the lines get 00121, 00122 and so on. That order must line up
                // with the numbers issued to the same records in the RAPSS before file.
                compteur = 1;

                while (datardr.Read())
                {
                    while ((strCMCSIn = CMCSIn.ReadLine()) != null)
                    {
                        if (strCMCSIn.Substring(59, 5) == datardr[1].ToString())
                        {
                            NOAJ = Moteur.CompteurReindexationRapss + compteur;
                            strFichier = strCMCSIn.Substring(0, 59) + NOAJ.ToString().PadLeft(5, '0') + strCMCSIn.Substring(64);
                            swANO.WriteLine(strFichier);
                            compteur++;

                            // Attention : Comme l'ANO peut comporter un df-acte sur plusieurs lignes dans certains cas complexes (plus de 4 actes), il faut ne pas réinitialiser le déroulement de la lecture du fichier CMCSIN dans cette boucle tant que la ligne ANO suivante ne comistre pas du RSA / FPMSI nouveaux ; si on recommence à la première ligne de CMSCIN tant qu'il n'y a pas eu de changement d'IPP, on édite plusieurs fois le même contenu

                            break;
                        }
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurCreerANOBefore;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (datardr != null)
                    datardr.Close();
                if (swANO != null)
                    swANO.Close();
                if (CMCSIn != null)
                    CMCSIn.Close();

                if (cn != null && cn.State == System.Data.ConnectionState.Open)
                    cn.Close();

            }
        }

        /// <summary>
        /// Construct the specific EHPA before file to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererEhpaBefore()
        {
            try
            {
                if (System.IO.File.Exists(Moteur.FichierEhpaArchive))
                {
                    System.IO.File.Copy(Moteur.FichierEhpaArchive, Moteur.FichierEhpaBefore);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurCreerEHPABefore;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// Construct the specific MED before file to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererMedBefore()
        {
            System.Data.SQLite.SQLiteConnection cn = null;
            System.Data.SQLite.SQLiteCommand sql = null;
            System.Data.SQLite.SQLiteDataReader datardr = null;
            System.IO.StreamWriter swMED = null;
            System.IO.StreamReader MEDIn = null;

            string MEDRecupere = null;
            string Fichier = null;

            int valeur = 0;

            Hashtable hashEhpa = new Hashtable();
            Hashtable hashComparaison = new Hashtable();
            string NOIPNEIP = null;

            try
            {

                // on vérifie l'existence du fichier MED avant extractions et traitements
                if (!System.IO.File.Exists(Moteur.FichierMedArchive))

                {
                    // Without an archived MED file nothing is written and the step succeeds.
                    return true;

                }
                else
                {

                    // Ouverture de la base qui contient le mapping IPP anciens / nouveaux
                    string strbase = StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd;
                    cn = new System.Data.SQLite.SQLiteConnection(strbase);
                    cn.Open();
                    sql = cn.CreateCommand();
                    sql.CommandText = StringsLamdaHad.RequeteEHPAAncienIPP;
                    datardr = sql.ExecuteReader();

                    // Remplissage du hash avec les anciens IPP versus noi anonymise pour ceux en remplacement
                    while (datardr.Read())
                    {
                        // Both tables use Add, so each query must return distinct keys in column
                        // 0; a duplicate throws and fails the step.
                        hashEhpa.Add(datardr[0].ToString(), datardr[1].ToString());

                    }
                    datardr.Close();

                    // remplissage du hash avec les RS devant être remplacés / annulés
                    sql.CommandText = StringsLamdaHad.RequeteHashTableRSBefore;
                    datardr = sql.ExecuteReader();

                    while (datardr.Read())
                    {
                        hashComparaison.Add(datardr[0].ToString(), datardr[1].ToString());

                    }
                    datardr.Close();

                    // The archive is sorted in place before either pass reads it.
                    if (!TrierFicMed(Moteur.FichierMedArchive))
                        return false;

                    // création du fichier MED Stocké pour remplacement / annulation
                    swMED = new System.IO.StreamWriter(Moteur.FichierMedBefore, false, System.Text.Encoding.Default);

                    // ouverture du fichier MED existant INPUT
                    MEDIn = new System.IO.StreamReader(Moteur.FichierMedArchive, System.Text.Encoding.Default);

                    NOIPNEIP = string.Empty;


                    while ((MEDRecupere = MEDIn.ReadLine()) != null)
                    {
                        // on traite sur l'index unique NEIP12PZZ mais on remplace le NEIP12
                        NOIPNEIP = MEDRecupere.Substring(17, 5);

                        if (hashEhpa.Contains(NOIPNEIP))
                        {
                            // clef en comparaison de table est NEIP10D6PMSI C par définition
                            string clef = MEDRecupere.Substring(17, 5) + MEDRecupere.Substring(22, 4) + MEDRecupere.Substring(26, 4);

                            // on écrit les items en sortie si le NOI varie sur une clef d'accueil
                            if (!hashComparaison.Contains(clef))
                            {
                                Fichier = MEDRecupere.Substring(0, 17) + hashEhpa[NOIPNEIP].ToString().PadLeft(5, '0') + MEDRecupere.Substring(22);

                                swMED.WriteLine(Fichier);

                            }
                        }
                    }

                    MEDIn.Close();
                    // on récupères les entrants c'est à dire les MED dont le NEIP existe pas en fichier stammonnaro RAW (c'est la même clef que le source entrant)
                    sql.CommandText = StringsLamdaHad.RequeteHashTableRSAAjouter;
                    datardr = sql.ExecuteReader();
                    // hashEhpa is reused to map each added value to its 1-based position in the
                    // query result.
                    hashEhpa.Clear();
                    valeur = 0;
                    while (datardr.Read())
                    {
                        valeur++;
                        hashEhpa.Add(datardr[0].ToString(), valeur.ToString());
                    }


                    //On boucle sur le fichier MED Source
                    MEDIn = new System.IO.StreamReader(Moteur.FichierMedArchive, System.Text.Encoding.Default);
                    string strIPPRef = string.Empty;
                    string strIPPPrec = string.Empty;

                    // on n'ajoute rien si le hash est vide

                    if (hashEhpa.Count == 0)
                    {
                        return true;
                    }

                    while ((MEDRecupere = MEDIn.ReadLine()) != null)
                    {
                        // on traite sur l'index unique NEIP12PZZ mais on remplace le NEIP12
                        NOIPNEIP = MEDRecupere.Substring(17, 5);

                        if (hashEhpa.Contains(NOIPNEIP))
                        {
                            // valeur changes only when the value at offset 17 differs from the
                            // previous line. For example, with a base of 120, the third added
                            // value gives 00123 on every consecutive line of that value.
                            if (NOIPNEIP != strIPPPrec)
                            {
                                valeur = Moteur.CompteurReindexationRapss + System.Convert.ToInt32(hashEhpa[NOIPNEIP]);
                            }

                            Fichier = MEDRecupere.Substring(0, 17) + valeur.ToString().PadLeft(5, '0') + MEDRecupere.Substring(22);
                            swMED.WriteLine(Fichier);
                            strIPPPrec = NOIPNEIP;

                        }
                    }
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurCreerMEDBefore;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (datardr != null)
                    datardr.Close();
                if (swMED != null)
                    swMED.Close();
                if (MEDIn != null)
                    MEDIn.Close();

                if (cn != null && cn.State == System.Data.ConnectionState.Open)
                    cn.Close();
            }
        }

        /// <summary>
        /// Construct the specific RAPSS INDEX before file to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererRapssIndexBefore()
        {
            System.Data.SQLite.SQLiteConnection cn = null;
            System.Data.SQLite.SQLiteCommand sql = null;
            System.Data.SQLite.SQLiteDataReader datardr = null;
            System.IO.StreamWriter swRapssIndex = null;

            string fichier = null;
            int valeur = 0;

            // On détermine les RAPSS Index à remplacer ou à annuler
            try
            {
                // Ouverture de la base
                string strbase = StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd;
                cn = new System.Data.SQLite.SQLiteConnection(strbase);
                cn.Open();
                sql = cn.CreateCommand();
                string strSQLIndexRapss = StringsLamdaHad.RequeteRSBeforeIndex;
                strSQLIndexRapss += StringsLamdaHad.GroupByRSIndex;
                sql.CommandText = strSQLIndexRapss;
                datardr = sql.ExecuteReader();

                // calcul des noms de fichier de sortie
                string FichierRapssIndexOut = Moteur.FichierRapssIndexBefore;

                // Edition de l'entête
                swRapssIndex = new System.IO.StreamWriter(FichierRapssIndexOut, false, System.Text.Encoding.Default);
                swRapssIndex.WriteLine(StringsLamdaHad.EnteteRapssIndex);

                // remplace tous les enregistrements RAPSS qui sont dans la table de comparaison de type C, R OU V
                // boucle sur tous les enregistrements de la table en cache - On n'utilise pas le fichier stock rapssindex pour la création du before
                while (datardr.Read())
                {
                    // Assemblage des valeurs avec les formats

                    fichier = datardr[0].ToString().PadLeft(10, '0') +
                              StringsLamdaHad.Separator +
                              datardr[1].ToString().PadLeft(20, '0') +
                              StringsLamdaHad.Separator +
                              datardr[2].ToString().PadLeft(10, '0') +
                              StringsLamdaHad.Separator +
                              datardr[3].ToString().PadLeft(2, '0') +
                              StringsLamdaHad.Separator +
                              datardr[4].ToString().PadLeft(3, '0') +
                              StringsLamdaHad.Separator +
                              datardr[5];

                    swRapssIndex.WriteLine(fichier);

                }

                datardr.Close();

                // On refait la boucle sur la liste des items à ajouter
                sql.CommandText = StringsLamdaHad.RequeteRSBeforeIndexListeAAjouter;
                datardr = sql.ExecuteReader();

                string IPPRef = string.Empty;
                string IPPPrec = string.Empty;
                int compteur = 0;

                // One number per run of identical column 1 values, base plus run index, so added
                // index lines carry the same numbers as the added RAPSS lines when both queries
                // list stays in the same order.
                while (datardr.Read())
                {
                    IPPRef = datardr[1].ToString();

                    if (IPPRef != IPPPrec)
                    {
                        compteur++;
                        valeur = Moteur.CompteurReindexationRapss + compteur;
                        IPPPrec = IPPRef;
                    }

                    // Assemblage des valeurs avec les formats

                    fichier = valeur.ToString().PadLeft(10, '0') +
                              StringsLamdaHad.Separator +
                              datardr[1].ToString().PadLeft(20, '0') +
                              StringsLamdaHad.Separator +
                              datardr[2].ToString().PadLeft(10, '0') +
                              StringsLamdaHad.Separator +
                              datardr[3].ToString().PadLeft(2, '0') +
                              StringsLamdaHad.Separator +
                              datardr[4].ToString().PadLeft(3, '0') +
                              StringsLamdaHad.Separator +
                              datardr[5];

                    swRapssIndex.WriteLine(fichier);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurCreerIndexRSBefore;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (datardr != null)
                    datardr.Close();
                if (swRapssIndex != null)
                    swRapssIndex.Close();
                if (cn != null && cn.State == System.Data.ConnectionState.Open)
                    cn.Close();
            }
        }

        /// <summary>
        /// Construct the tri file
        /// </summary>
        private static bool TrierFicMed(string fic)
        {

            // TriFicMed must leave its result in the workspace file named by FicTrieMedAfter.
            if (!TrierAfter.TriFicMed(fic))
                return false;

            // on renomme le fichier trié
            string ficTrie = Rep.Wks + StringsLamdaHad.FicTrieMedAfter;

            System.IO.File.Delete(fic);
            System.IO.File.Copy(ficTrie, fic);
            System.IO.File.Delete(ficTrie);

            return true;
        }

        /// <summary>
        /// Construct the LAMDAHAD Modif file to export.
        /// </summary>
        /// <returns>boolean.</returns>
        private static bool GenererLamdaModif()
        {
            System.Data.SQLite.SQLiteConnection cn = null;
            System.Data.SQLite.SQLiteCommand sql = null;
            System.Data.SQLite.SQLiteDataReader datardr = null;
            System.IO.StreamWriter swLamdaHadModif = null;
            System.IO.StreamWriter swLamdaHadModifLog = null;

            string Fichier = null;

            // On traduit les infos de la table de correspondances en fichier LamdaHad.Modif pour remplacement DADIM
            try
            {
                string strbase = StringsLamdaHad.ConnectBegin + paramSQLite.baseSQLite + StringsLamdaHad.ConnectSQLiteEnd;
                cn = new System.Data.SQLite.SQLiteConnection(strbase);
                cn.Open();
                sql = cn.CreateCommand();
                string strRequete = StringsLamdaHad.RequeteLamdaHadModif;
                strRequete += StringsLamdaHad.RequeteLamdaHadModif_OrderBy;

                sql.CommandText = strRequete;

                datardr = sql.ExecuteReader();

                // calcul des noms de fichier de sortie
                string fichierLamdaModif = Moteur.FichierLamdaModif;
                string fichierLamdaModifLog = Moteur.FichierLamdaModifLog;

                // ouverture du fichier LAMDAHAD Modif en écriture pour écrasement
                swLamdaHadModif = new System.IO.StreamWriter(fichierLamdaModif, false, System.Text.Encoding.Default);
                // ouverture du fichier de log LAMDAHAD Modif en écriture pour écrasement
                swLamdaHadModifLog = new System.IO.StreamWriter(fichierLamdaModifLog, false, System.Text.Encoding.Default);

                // remplace tous les enregistrements RAPSS qui sont dans la table de comparaison de type C, R OU V
                while (datardr.Read())
                {
                    // edition dans le fichier de restitution à remontée vers DADIM
                    Fichier = Moteur.ChaineNoFiness +
                              StringsLamdaHad.NoFinessExtensionEPMSI +
                              datardr[0].ToString().PadLeft(5, '0') +
                              StringsLamdaHad.RacineDOR +
                              datardr[3].ToString().PadLeft(4, '0') +
                              StringsLamdaHad.NoSeqDOR +
                              datardr[4].ToString().PadLeft(4, '0') +
                              StringsLamdaHad.TypOpDOR +
                              datardr[5].ToString() +
                              StringsLamdaHad.NumOpDOR +
                              datardr[6].ToString();

                    swLamdaHadModif.WriteLine(Fichier);

                    // edition dans le fichier de log local
                    Fichier = datardr[0].ToString().PadLeft(10, '0') +
                               StringsLamdaHad.Separator +
                               datardr[1].ToString() +
                               StringsLamdaHad.Separator +
                               datardr[2].ToString();

                    Fichier = Fichier +
                              StringsLamdaHad.Separator +
                              datardr[3].ToString() +
                              StringsLamdaHad.Separator +
                              datardr[4].ToString() +
                              StringsLamdaHad.Separator +
                              datardr[5].ToString() +
                              StringsLamdaHad.Separator +
                              datardr[6].ToString();

                    swLamdaHadModifLog.WriteLine(Fichier);

                }
                return true;
            }
            catch (System.Exception ex)
            {
                string MessageErreur = StringsLamdaHad.MsgErreurExportLamdaHadModif;
                MessageErreur += StringsLamdaHad.MsgErreurExceptionDetectee;
                MessageErreur = MessageErreur + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
                MessageBox.Show(MessageErreur, StringsLamdaHad.TitreErreur, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                if (datardr != null)
                    datardr.Close();
                if (swLamdaHadModif != null)
                    swLamdaHadModif.Close();
                if (swLamdaHadModifLog != null)
                    swLamdaHadModifLog.Close();
                if (cn != null && cn.State == System.Data.ConnectionState.Open)
                    cn.Close();
            }
        }
    }
}
