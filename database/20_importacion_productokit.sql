-- Importación de kits de producto desde Excel (clsMELVIFEN_Imp_ProductoKit.ImportaProductoKit):
-- cada renglón del libro queda en la tabla de paso de la cuenta con su número de línea.
CREATE TABLE fh_lorrenia.melvifen_impproductokit (
    id_impproductokit serial PRIMARY KEY,
    imppk_archivo varchar(200) NOT NULL,
    imppk_lineaexcel int NOT NULL,
    imppk_nombrealmacen varchar(100),
    imppk_nombremaleta varchar(100),
    imppk_nombrebulto varchar(100),
    imppk_claveproducto varchar(50),
    imppk_cantidad int,
    imppk_consumo varchar(500),
    id_personausuario int,
    imppk_fecha timestamp DEFAULT now()
);

-- Rechaza un archivo que ya se importó.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ImpProductoKit_ArchivoProcesado(ImpPk_Archivo varchar)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
BEGIN
    IF EXISTS (SELECT 1 FROM melvifen_impproductokit k
               WHERE upper(k.imppk_archivo) = upper(trim(sp_MELVIFEN_ImpProductoKit_ArchivoProcesado.ImpPk_Archivo))) THEN
        RETURN QUERY SELECT 1, ('El archivo ' || sp_MELVIFEN_ImpProductoKit_ArchivoProcesado.ImpPk_Archivo || ' ya fue procesado.')::varchar;
    ELSE
        RETURN QUERY SELECT 0, ''::varchar;
    END IF;
END $$;

-- Guarda un renglón del libro; el mensaje que devuelve se escribe en la columna de resultado de esa línea.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ImpProductoKit(ImpPk_NombreAlmacen varchar, ImpPk_NombreMaleta varchar,
    ImpPk_NombreBulto varchar, ImpPk_ClaveProducto varchar, ImpPk_Cantidad int, ID_PersonaUsuario int,
    ImpPk_Archivo varchar, ImpPk_LineaExcel int)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
DECLARE
    mensaje varchar := 'Línea registrada.';
BEGIN
    IF ImpPk_ClaveProducto IS NULL OR ImpPk_NombreBulto IS NULL THEN
        mensaje := 'Faltan la clave de producto o el bulto.';
    ELSIF coalesce(ImpPk_Cantidad, 0) <= 0 THEN
        mensaje := 'La cantidad debe ser mayor que cero.';
    END IF;

    INSERT INTO melvifen_impproductokit (imppk_archivo, imppk_lineaexcel, imppk_nombrealmacen, imppk_nombremaleta,
        imppk_nombrebulto, imppk_claveproducto, imppk_cantidad, imppk_consumo, id_personausuario)
    VALUES (ImpPk_Archivo, ImpPk_LineaExcel, ImpPk_NombreAlmacen, ImpPk_NombreMaleta,
        ImpPk_NombreBulto, ImpPk_ClaveProducto, ImpPk_Cantidad, mensaje, ID_PersonaUsuario);

    RETURN QUERY SELECT CASE WHEN mensaje = 'Línea registrada.' THEN 0 ELSE 1 END, mensaje;
END $$;
