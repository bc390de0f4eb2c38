-- Usuario del portal customer (rol 55) de la cuenta FH_LORRENIA: sus órdenes de salida de los procedimientos
-- 203/204 se envían por correo a customer. Va después de 90_datos.sql, que da de alta la cuenta.
INSERT INTO fh_lorrenia.melvifen_persona
    (id_persona, per_nombre, per_paterno, per_materno, per_alias, per_contrasena, per_correo, id_almacen, id_personaentidad) VALUES
    (7001, 'Carmen', 'Núñez', 'Lara', 'cliente', 'cli55', 'cliente@lorrenia.test', 1, 2899)
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_personaroll VALUES (7001, 55, 2899) ON CONFLICT DO NOTHING;
