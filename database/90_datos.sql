-- Datos de arranque: la cuenta FH_LORRENIA, sus roles y un usuario por rol.
INSERT INTO fh_lorrenia.melvifen_personaentidad VALUES
    (2899, 'FH_LORRENIA', 'LORRENIA', 'lorrenia.png', '40211', 'FH_LORRENIA', '127.0.0.1');

INSERT INTO fh_lorrenia.melvifen_roll VALUES
    (5, 'Supervisor'), (6, 'Distribución'), (45, 'Clasificador'), (46, 'Verificador'), (47, 'Clasificador auxiliar');

INSERT INTO fh_lorrenia.melvifen_persona
    (id_persona, per_nombre, per_paterno, per_materno, per_alias, per_contrasena, per_correo, id_almacen, id_personaentidad) VALUES
    (101, 'Clara', 'Ortiz', 'Luna', 'clasificador', 'clas45', 'clasificador@lorrenia.test', 1, 2899),
    (102, 'Víctor', 'Reyes', 'Mora', 'verificador', 'veri46', 'verificador@lorrenia.test', 1, 2899),
    (103, 'Diego', 'Salas', 'Paz', 'distribucion', 'dist6', 'distribucion@lorrenia.test', NULL, 2899),
    (104, 'Sara', 'Vega', 'Ruiz', 'supervisor', 'super5', 'supervisor@lorrenia.test', 1, 2899);

INSERT INTO fh_lorrenia.melvifen_personaroll VALUES
    (101, 45, 2899), (102, 46, 2899), (103, 6, 2899), (104, 5, 2899), (104, 46, 2899);
