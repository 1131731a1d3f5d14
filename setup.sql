-- MasterMaintenanceのデータベースとユーザー(App.configの接続文字列と合わせる)
CREATE DATABASE IF NOT EXISTS mastermaint CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'mmuser'@'127.0.0.1' IDENTIFIED BY 'mmpass';
GRANT ALL PRIVILEGES ON mastermaint.* TO 'mmuser'@'127.0.0.1';
-- CSVの出力と取込(INTO OUTFILE, LOAD DATA INFILE)に要る
GRANT FILE ON *.* TO 'mmuser'@'127.0.0.1';
