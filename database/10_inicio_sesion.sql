-- Inicio de sesión (MELVIFEN_InicioSesionEs, clsMELVIFEN_Prc_InicioSesion): tablas de cada cuenta.
CREATE TABLE fh_lorrenia.melvifen_personaentidad (
    id_personaentidad int PRIMARY KEY,
    pem_razonsocial varchar(100) NOT NULL,
    pem_alias varchar(50),
    pem_imagen varchar(100) DEFAULT '',
    pem_clientecontable varchar(20),
    pem_basedatos varchar(50),
    pem_servidor varchar(50)
);

CREATE TABLE fh_lorrenia.melvifen_roll (
    id_roll int PRIMARY KEY,
    rol_nombre varchar(50) NOT NULL
);

CREATE TABLE fh_lorrenia.melvifen_persona (
    id_persona int PRIMARY KEY,
    per_nombre varchar(50) NOT NULL,
    per_paterno varchar(50) DEFAULT '',
    per_materno varchar(50) DEFAULT '',
    per_alias varchar(50) NOT NULL UNIQUE,
    per_contrasena varchar(50) NOT NULL,
    per_correo varchar(100),
    per_idioma varchar(10),
    id_permiso int DEFAULT 1,
    id_almacen int,
    id_personaentidad int REFERENCES fh_lorrenia.melvifen_personaentidad
);

CREATE TABLE fh_lorrenia.melvifen_personaroll (
    id_persona int REFERENCES fh_lorrenia.melvifen_persona,
    id_roll int REFERENCES fh_lorrenia.melvifen_roll,
    id_personaentidad int REFERENCES fh_lorrenia.melvifen_personaentidad,
    PRIMARY KEY (id_persona, id_roll, id_personaentidad)
);

-- La cuenta por su número o por su nombre (base de datos).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_InicioSesionCuenta(pID_Cuenta int, pNombreCuenta varchar DEFAULT '')
RETURNS TABLE (ID_PersonaEntidad int, Pem_RazonSocial varchar, Pem_Alias varchar, Pem_Imagen varchar, Pem_ClienteContable varchar)
LANGUAGE sql STABLE AS $$
    SELECT pe.id_personaentidad, pe.pem_razonsocial, pe.pem_alias, pe.pem_imagen, pe.pem_clientecontable
    FROM melvifen_personaentidad pe
    WHERE pe.id_personaentidad = pID_Cuenta
       OR (pID_Cuenta = 0 AND upper(pe.pem_razonsocial) = upper(trim(pNombreCuenta)));
$$;

-- El usuario por su alias y contraseña (o por su número).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_InicioSesionUsuario(pID_Persona int, pUsuario varchar, pContrasena varchar)
RETURNS TABLE (ID_Persona int, Per_Nombre varchar, Per_Paterno varchar, Per_Materno varchar, ID_Permiso int,
    ID_Roll int, ID_Almacen int, ID_PersonaAeropuerto int, Per_Aduana varchar)
LANGUAGE sql STABLE AS $$
    SELECT p.id_persona, p.per_nombre, p.per_paterno, p.per_materno, p.id_permiso,
        (SELECT min(r.id_roll) FROM melvifen_personaroll r WHERE r.id_persona = p.id_persona),
        p.id_almacen, NULL::int, NULL::varchar
    FROM melvifen_persona p
    WHERE (pID_Persona > 0 AND p.id_persona = pID_Persona)
       OR (pID_Persona = 0 AND upper(p.per_alias) = upper(pUsuario) AND p.per_contrasena = pContrasena);
$$;

-- Los roles del usuario en la cuenta.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_InicioSesionUsuarioRoll(pID_Persona int, pID_Cuenta int)
RETURNS TABLE (ID_Roll int, Rol_Nombre varchar)
LANGUAGE sql STABLE AS $$
    SELECT r.id_roll, r.rol_nombre
    FROM melvifen_personaroll pr JOIN melvifen_roll r ON r.id_roll = pr.id_roll
    WHERE pr.id_persona = pID_Persona AND pr.id_personaentidad = pID_Cuenta
    ORDER BY r.id_roll;
$$;

-- Envía al correo indicado las claves de acceso de los usuarios que lo tienen.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_RecuperaPasswordUsuario(pCorreo varchar)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
DECLARE
    u record;
    n int := 0;
BEGIN
    FOR u IN SELECT * FROM melvifen_persona p WHERE lower(p.per_correo) = lower(trim(pCorreo)) LOOP
        PERFORM public.sp_send_dbmail(u.per_correo, 'WMS: claves de acceso',
            'Usuario: ' || u.per_alias || E'\r\nContraseña: ' || u.per_contrasena);
        n := n + 1;
    END LOOP;
    IF n = 0 THEN
        RETURN QUERY SELECT 1, 'El correo indicado no pertenece a ningún usuario.'::varchar;
    ELSE
        RETURN QUERY SELECT 0, ''::varchar;
    END IF;
END $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_GuardaIdiomaUsuario(ID_persona int, Idioma varchar)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE sql AS $$
    UPDATE melvifen_persona p SET per_idioma = sp_MELVIFEN_GuardaIdiomaUsuario.Idioma
    WHERE p.id_persona = sp_MELVIFEN_GuardaIdiomaUsuario.ID_persona;
    SELECT 0, ''::varchar;
$$;
