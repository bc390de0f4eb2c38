-- WMS Móvil: base de datos en el dialecto de PostgreSQL.
-- Cada base de datos de SQL Server (cuenta o base compartida) es un esquema de esta base;
-- los procedimientos almacenados son funciones del esquema public con el mismo nombre y parámetros.
SET check_function_bodies = off;
CREATE SCHEMA IF NOT EXISTS fh_lorrenia;
CREATE SCHEMA IF NOT EXISTS fh_ads;
CREATE SCHEMA IF NOT EXISTS fh_distribucion;
CREATE SCHEMA IF NOT EXISTS fh_gestion;
CREATE SCHEMA IF NOT EXISTS melvifen;

-- Correo de base de datos (Database Mail): la cola que el servidor envía al SMTP.
CREATE TABLE IF NOT EXISTS public.correo_cola (
    id serial PRIMARY KEY,
    destinatarios text,
    copia text,
    asunto text,
    cuerpo text,
    formato text,
    enviado timestamp NULL
);

CREATE OR REPLACE FUNCTION public.sp_send_dbmail(recipients text, subject text, body text,
    copy_recipients text DEFAULT NULL, body_format text DEFAULT 'TEXT', profile_name text DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO public.correo_cola (destinatarios, copia, asunto, cuerpo, formato)
    VALUES (recipients, copy_recipients, subject, body, body_format);
$$;
