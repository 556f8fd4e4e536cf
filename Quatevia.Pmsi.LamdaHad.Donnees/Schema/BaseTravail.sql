-- Schéma de la base de travail SQLite : une table par table que lisent Indexation,
-- GenerationRapport.CountNbRpssArchive et les requêtes de l'export (StringsLamdaHad),
-- avec les colonnes qu'ils utilisent. Création : sqlite3 base.db < BaseTravail.sql

-- RAPSS de l'archive et leurs copies de travail
CREATE TABLE IF NOT EXISTS traitemenRapss (depidentif TEXT, trihospi TEXT, datesortie TEXT, rangfacture INTEGER, version TEXT);
CREATE TABLE IF NOT EXISTS traitemenRapss_tmptrav (depidentif TEXT, trihospi TEXT, datesortie TEXT, rangfacture INTEGER, version TEXT);
CREATE TABLE IF NOT EXISTS traitemenRapss_tmp (depidentif TEXT, trihospi TEXT, datesortie TEXT, rangfacture INTEGER, version TEXT);

-- Tables de comparaison
CREATE TABLE IF NOT EXISTS comparerRSA_A (depactivite TEXT, v11_1 TEXT, v11_2 TEXT, v11_3 TEXT);
CREATE TABLE IF NOT EXISTS comparerRSA_A_P (depidentif TEXT, trihospi TEXT, datesortie TEXT, rang INTEGER);
CREATE TABLE IF NOT EXISTS comparerRSA_A_H (depidentif TEXT, trihospi TEXT, datesortie TEXT, rang INTEGER);

-- Séjours nouveaux ou modifiés
CREATE TABLE IF NOT EXISTS NvauxModif (depidentif TEXT, trihospi TEXT, datesortie TEXT);
CREATE TABLE IF NOT EXISTS adminsej (depidentif TEXT, trihospi TEXT, datesortie TEXT, anohosp TEXT, rechabor2 TEXT);

-- Anonymisation
CREATE TABLE IF NOT EXISTS anohosp_err_mtx (numdel TEXT, rssnum INTEGER, i INTEGER);
CREATE TABLE IF NOT EXISTS anohosp_err_cout_var (GHM TEXT);
CREATE TABLE IF NOT EXISTS hopPmsi (depidentif TEXT, trihospi TEXT, datesortie TEXT, numdel TEXT, rssnum INTEGER);
CREATE TABLE IF NOT EXISTS hopPmsi_tmptrav (depidentif TEXT, trihospi TEXT, datesortie TEXT, numdel TEXT, rssnum INTEGER);
CREATE TABLE IF NOT EXISTS hopPmsi_AnohospModif (numdel TEXT, rssnum INTEGER, i INTEGER);

-- Séquences RAPSS de la correction, une ligne par séquence dans l'ordre du fichier :
-- TypeModif C, R ou V (séquence remplacée ou annulée) ou A (séquence à ajouter) ;
-- Identifiant, Champ62, Champ112 : tranches du RAPSS aux positions 21 (5), 62 (4) et 112 (4) ;
-- IndexNumero, IndexRang, IndexSequence, IndexLibelle : champs du fichier RAPSS INDEX.
CREATE TABLE IF NOT EXISTS RS (NumeroOrdre INTEGER, TypeModif TEXT, NouveauNumero INTEGER, Identifiant TEXT, Champ62 TEXT, Champ112 TEXT,
    IndexNumero TEXT, IndexRang TEXT, IndexSequence TEXT, IndexLibelle TEXT, NumeroOperation INTEGER,
    EXTIdentitePresumeeIPP TEXT, EXTIdentiteDefinitiveIPP TEXT, EXTIdentiteAdmission1Exercice TEXT, EXTIdentiteStructureInfo TEXT);
CREATE TABLE IF NOT EXISTS LEG (EXTIdentiteAdmission1Exercice TEXT);
CREATE TABLE IF NOT EXISTS ENTETE (EXTIdentiteStructureInfo TEXT);

-- Comparaison MED : chaque identifiant (position 17) du nouveau fichier MED et son nouveau numéro
CREATE TABLE IF NOT EXISTS comparerMED (Identifiant TEXT, NouveauNumero INTEGER);
