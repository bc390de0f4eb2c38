-- Clasificación arancelaria de un producto (MELVIFEN_Prc_Clasificacion;
-- clsMELVIFEN_Prc_ProductoClasificacion, clsMELVIFEN_Cat_Producto, clsMELVIFEN_Cat_Pais, clsMELVIFEN_Combo_Extensiones):
-- la clasificación, Profepa, discrepancias, kits, catálogos de la clasificación, alta de productos y la bitácora
-- del intercambio con SIR. Tablas de la cuenta FH_LORRENIA; las funciones leen las de la cuenta de la sesión.
CREATE SCHEMA IF NOT EXISTS fh_aduana_pantaco;

-- Productos de la cuenta y su clasificación (como los define la página de inicio).
ALTER TABLE fh_lorrenia.melvifen_producto
    ADD COLUMN IF NOT EXISTS id_pais varchar(3),
    ADD COLUMN IF NOT EXISTS talla varchar(50),
    ADD COLUMN IF NOT EXISTS modelo varchar(100),
    ADD COLUMN IF NOT EXISTS id_personausuario int;

ALTER TABLE fh_lorrenia.melvifen_productoclasificacion
    ADD COLUMN IF NOT EXISTS cla_producto_descripcioncliente varchar(500),
    ADD COLUMN IF NOT EXISTS cla_producto_descripcionwms varchar(500),
    ADD COLUMN IF NOT EXISTS cla_producto_descripcionpedimento varchar(500),
    ADD COLUMN IF NOT EXISTS cla_composicion varchar(500),
    ADD COLUMN IF NOT EXISTS cla_productoexotico boolean DEFAULT false,
    ADD COLUMN IF NOT EXISTS imp_origin varchar(3),
    ADD COLUMN IF NOT EXISTS id_paisorigentrafico varchar(3),
    ADD COLUMN IF NOT EXISTS id_paisorigenprevio int,
    ADD COLUMN IF NOT EXISTS cla_paisvendedor varchar(100);
ALTER TABLE fh_lorrenia.melvifen_productoclasificacion
    ADD COLUMN IF NOT EXISTS cla_clasificacionsugerida varchar(20),
    ADD COLUMN IF NOT EXISTS cla_clasificacionconfirmada varchar(20),
    ADD COLUMN IF NOT EXISTS cla_fechaclasificacion timestamp,
    ADD COLUMN IF NOT EXISTS id_personausuario int,
    ADD COLUMN IF NOT EXISTS cla_descripcionprevio varchar(500),
    ADD COLUMN IF NOT EXISTS cla_observaciones varchar(1000),
    ADD COLUMN IF NOT EXISTS cla_tallanotas varchar(500),
    ADD COLUMN IF NOT EXISTS cla_talla int,
    ADD COLUMN IF NOT EXISTS id_unidadmedidacomercial int,
    ADD COLUMN IF NOT EXISTS id_genero int,
    ADD COLUMN IF NOT EXISTS id_corte int,
    ADD COLUMN IF NOT EXISTS id_forro int,
    ADD COLUMN IF NOT EXISTS id_suela int,
    ADD COLUMN IF NOT EXISTS id_uso int,
    ADD COLUMN IF NOT EXISTS id_partescubre int,
    ADD COLUMN IF NOT EXISTS id_sistemafabricacion int,
    ADD COLUMN IF NOT EXISTS cla_tipoprenda varchar(200),
    ADD COLUMN IF NOT EXISTS id_tejido int,
    ADD COLUMN IF NOT EXISTS cla_acabado varchar(200),
    ADD COLUMN IF NOT EXISTS id_tipoaplicacion int,
    ADD COLUMN IF NOT EXISTS cla_especie varchar(200),
    ADD COLUMN IF NOT EXISTS cla_porcentajeexotico int,
    ADD COLUMN IF NOT EXISTS cla_fechaconfirmaprevio timestamp,
    ADD COLUMN IF NOT EXISTS id_personaprevio int,
    ADD COLUMN IF NOT EXISTS cla_numerocontrol varchar(30),
    ADD COLUMN IF NOT EXISTS cla_factura varchar(30);

-- Lo verificado del producto (la descripción de la verificación y si requiere UVA se ven al clasificar).
ALTER TABLE fh_lorrenia.melvifen_productoverificacion ADD COLUMN IF NOT EXISTS pve_descripcionverificacion varchar(500);

-- Países, tallas y normas (los usa también la verificación).
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_pais (id_pais varchar(3) PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_pais
    ADD COLUMN IF NOT EXISTS id_paisaepto int,
    ADD COLUMN IF NOT EXISTS pai_clave varchar(3),
    ADD COLUMN IF NOT EXISTS pai_descripcion varchar(100);

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_talla (id_talla int PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_talla ADD COLUMN IF NOT EXISTS tal_descripcion varchar(50);

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_norma (id_norma int PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_norma
    ADD COLUMN IF NOT EXISTS nom_nombre varchar(200),
    ADD COLUMN IF NOT EXISTS id_personausuario int,
    ADD COLUMN IF NOT EXISTS nom_fecharegistro timestamp DEFAULT now();

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_tiponorma (id_tiponorma int PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_tiponorma
    ADD COLUMN IF NOT EXISTS tno_descripcion varchar(100),
    ADD COLUMN IF NOT EXISTS tno_verificacion int DEFAULT 0;

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_normaproducto (id_normaproducto int PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_normaproducto
    ADD COLUMN IF NOT EXISTS id_producto int,
    ADD COLUMN IF NOT EXISTS id_tiponorma int,
    ADD COLUMN IF NOT EXISTS id_norma int,
    ADD COLUMN IF NOT EXISTS id_personausuario int,
    ADD COLUMN IF NOT EXISTS npr_fecharegistro timestamp DEFAULT now();

-- Kits: un producto con sus componentes (como los define la orden de salida).
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_productokitdetalle (
    id_productokit int NOT NULL,
    id_producto int NOT NULL,
    pkd_cantidad numeric(18, 3) NOT NULL,
    PRIMARY KEY (id_productokit, id_producto)
);

-- Catálogos de la clasificación: unidad de medida comercial, género, calzado (corte, forro, suela, uso, partes
-- que cubre, sistema de fabricación), tejido y tipo de aplicación (exóticos).
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_unidadmedida (id_unidadmedida int PRIMARY KEY, unm_descripcion varchar(100));
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_genero (id_genero int PRIMARY KEY, gen_descripcion varchar(100));
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_corte (id_corte int PRIMARY KEY, cor_descripcion varchar(100));
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_forro (id_forro int PRIMARY KEY, for_descripcion varchar(100));
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_suela (id_suela int PRIMARY KEY, sue_descripcion varchar(100));
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_uso (id_uso int PRIMARY KEY, uso_descripcion varchar(100));
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_partescubre (id_partescubre int PRIMARY KEY, prc_descripcion varchar(100));
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_sistemafabricacion (id_sistemafabricacion int PRIMARY KEY, sif_descripcion varchar(100));
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_tejido (id_tejido int PRIMARY KEY, tej_descripcion varchar(100));
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_tipoaplicacion (id_tipoaplicacion int PRIMARY KEY, tpa_descripcion varchar(100));

-- Especies de la Profepa (exóticos) y discrepancias, y las que tiene marcadas cada producto.
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_profepa (
    id_profepa int PRIMARY KEY,
    pro_clave varchar(20),
    pro_nombrecomun varchar(100),
    pro_nombrecientifico varchar(100),
    pro_apendice varchar(10),
    pro_descripcion varchar(200)
);
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_productoprofepa (
    producto int NOT NULL,
    id_profepa int NOT NULL,
    PRIMARY KEY (producto, id_profepa)
);
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_discrepancia (id_discrepancia int PRIMARY KEY, dis_descripcion varchar(200));
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_productodiscrepancia (
    producto int NOT NULL,
    id_discrepancia int NOT NULL,
    PRIMARY KEY (producto, id_discrepancia)
);

-- Bitácora de los intercambios con SIR (base de datos FH_ADUANA_PANTACO).
CREATE TABLE IF NOT EXISTS fh_aduana_pantaco.melvifen_wst_07r (
    id_wst_07r serial PRIMARY KEY,
    wst07_cliente varchar(20),
    wst07_parte varchar(50),
    wst07_descripcionaa varchar(500),
    id_paisoridest01 int,
    id_paiscompvend01 int,
    wst07_fraccion varchar(20),
    wst07_observaciones varchar(1000),
    wst07_nomuva varchar(100),
    id_persona int,
    wst07_metodows varchar(20),
    wst07_resultadows varchar(1000),
    wst07_referencia varchar(50),
    wst07_factura varchar(50),
    wst07_partida int,
    wst07_fecharegistro timestamp DEFAULT now()
);

-- El producto por su clave o su UPC (la página busca por UPC y guarda por clave).
CREATE OR REPLACE FUNCTION public.fn_MELVIFEN_ProductoPorClave(pClave varchar)
RETURNS int LANGUAGE sql STABLE AS $$
    SELECT p.id_producto FROM melvifen_producto p
    WHERE upper(p.prd_claveproducto) = upper(trim(pClave)) OR p.prd_upc = trim(pClave)
    ORDER BY (upper(p.prd_claveproducto) = upper(trim(pClave))) DESC, p.id_producto
    LIMIT 1;
$$;

-- Combos (clsMELVIFEN_Combo_Extensiones): países (llamada por posición), tallas, unidades de medida y los catálogos
-- de la clasificación.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_PaisConsulta(pID_Pais varchar DEFAULT '', pPai_Descripcion varchar DEFAULT '',
    pTipoBusqueda int DEFAULT 0, pID_PersonaUsuario int DEFAULT 0)
RETURNS TABLE (ID_Pais varchar, ID_PaisAEPTO int, Pai_Clave varchar, Pai_Descripcion varchar)
LANGUAGE sql STABLE AS $$
    SELECT p.id_pais, p.id_paisaepto, p.pai_clave, p.pai_descripcion
    FROM melvifen_pais p
    WHERE (coalesce(pID_Pais, '') = '' OR p.id_pais = pID_Pais)
      AND (coalesce(pPai_Descripcion, '') = '' OR p.pai_descripcion ILIKE '%' || pPai_Descripcion || '%')
    ORDER BY p.pai_descripcion;
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_MuestraTallas(paracombo int DEFAULT 0)
RETURNS TABLE (ID_Talla int, Tal_Descripcion varchar)
LANGUAGE sql STABLE AS $$
    SELECT t.id_talla, t.tal_descripcion FROM melvifen_talla t ORDER BY t.id_talla;
$$;

-- Para el combo (ParaCombo = 1) la primera opción es "Seleccione...".
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatUnidadMedida(ParaCombo int DEFAULT 0, ID_Unidad int DEFAULT -88888,
    Descripcion varchar DEFAULT '', ID_PersonaUsuario int DEFAULT 0, SoloPeso int DEFAULT 0)
RETURNS TABLE (ID_UnidadMedida int, Unm_Descripcion varchar)
LANGUAGE sql STABLE AS $$
    SELECT -1, 'Seleccione...'::varchar WHERE sp_MELVIFEN_ConsultaCatUnidadMedida.ParaCombo = 1
    UNION ALL
    SELECT * FROM (SELECT u.id_unidadmedida, u.unm_descripcion FROM melvifen_unidadmedida u
        WHERE (sp_MELVIFEN_ConsultaCatUnidadMedida.ID_Unidad = -88888 OR u.id_unidadmedida = sp_MELVIFEN_ConsultaCatUnidadMedida.ID_Unidad)
          AND u.unm_descripcion ILIKE '%' || coalesce(sp_MELVIFEN_ConsultaCatUnidadMedida.Descripcion, '') || '%'
        ORDER BY u.unm_descripcion) u;
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatGenero()
RETURNS TABLE (Id_Genero int, Gen_Descripcion varchar)
LANGUAGE sql STABLE AS $$ SELECT c.id_genero, c.gen_descripcion FROM melvifen_genero c ORDER BY c.gen_descripcion; $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatCorte()
RETURNS TABLE (Id_Corte int, Cor_Descripcion varchar)
LANGUAGE sql STABLE AS $$ SELECT c.id_corte, c.cor_descripcion FROM melvifen_corte c ORDER BY c.cor_descripcion; $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatForro()
RETURNS TABLE (Id_Forro int, For_Descripcion varchar)
LANGUAGE sql STABLE AS $$ SELECT c.id_forro, c.for_descripcion FROM melvifen_forro c ORDER BY c.for_descripcion; $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatSuela()
RETURNS TABLE (Id_Suela int, Sue_Descripcion varchar)
LANGUAGE sql STABLE AS $$ SELECT c.id_suela, c.sue_descripcion FROM melvifen_suela c ORDER BY c.sue_descripcion; $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatUso()
RETURNS TABLE (Id_Uso int, Uso_Descripcion varchar)
LANGUAGE sql STABLE AS $$ SELECT c.id_uso, c.uso_descripcion FROM melvifen_uso c ORDER BY c.uso_descripcion; $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatPartesCubre()
RETURNS TABLE (ID_PartesCubre int, Prc_Descripcion varchar)
LANGUAGE sql STABLE AS $$ SELECT c.id_partescubre, c.prc_descripcion FROM melvifen_partescubre c ORDER BY c.prc_descripcion; $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatSistemaFabricacion()
RETURNS TABLE (Id_SistemaFabricacion int, Sif_Descripcion varchar)
LANGUAGE sql STABLE AS $$ SELECT c.id_sistemafabricacion, c.sif_descripcion FROM melvifen_sistemafabricacion c ORDER BY c.sif_descripcion; $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatTejido()
RETURNS TABLE (Id_Tejido int, Tej_Descripcion varchar)
LANGUAGE sql STABLE AS $$ SELECT c.id_tejido, c.tej_descripcion FROM melvifen_tejido c ORDER BY c.tej_descripcion; $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatTipoAplicacion()
RETURNS TABLE (ID_TipoAplicacion int, Tpa_Descripcion varchar)
LANGUAGE sql STABLE AS $$ SELECT c.id_tipoaplicacion, c.tpa_descripcion FROM melvifen_tipoaplicacion c ORDER BY c.tpa_descripcion; $$;

-- Agrega un valor a un catálogo de la clasificación: 1 tallas, 2 género, 3 corte, 4 forro, 5 suela, 6 uso,
-- 7 partes que cubre, 8 sistema de fabricación, 9 tejido, 10 tipo de aplicación.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_AltaCatalogo(id_Tabla int, Descripcion varchar)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
DECLARE
    vTabla text[] := (ARRAY[
        ARRAY['melvifen_talla', 'id_talla', 'tal_descripcion'], ARRAY['melvifen_genero', 'id_genero', 'gen_descripcion'],
        ARRAY['melvifen_corte', 'id_corte', 'cor_descripcion'], ARRAY['melvifen_forro', 'id_forro', 'for_descripcion'],
        ARRAY['melvifen_suela', 'id_suela', 'sue_descripcion'], ARRAY['melvifen_uso', 'id_uso', 'uso_descripcion'],
        ARRAY['melvifen_partescubre', 'id_partescubre', 'prc_descripcion'],
        ARRAY['melvifen_sistemafabricacion', 'id_sistemafabricacion', 'sif_descripcion'],
        ARRAY['melvifen_tejido', 'id_tejido', 'tej_descripcion'],
        ARRAY['melvifen_tipoaplicacion', 'id_tipoaplicacion', 'tpa_descripcion']])[sp_MELVIFEN_AltaCatalogo.id_Tabla:sp_MELVIFEN_AltaCatalogo.id_Tabla];
BEGIN
    IF coalesce(trim(sp_MELVIFEN_AltaCatalogo.Descripcion), '') = '' THEN
        RETURN QUERY SELECT 1, 'Debe indicar la descripción.'::varchar;
    ELSIF coalesce(array_length(vTabla, 1), 0) = 0 THEN
        RETURN QUERY SELECT 1, 'Catálogo desconocido.'::varchar;
    ELSE
        EXECUTE format('INSERT INTO %I (%I, %I) SELECT coalesce(max(%I), 0) + 1, $1 FROM %I',
            vTabla[1][1], vTabla[1][2], vTabla[1][3], vTabla[1][2], vTabla[1][1])
            USING trim(sp_MELVIFEN_AltaCatalogo.Descripcion);
        RETURN QUERY SELECT 0, ''::varchar;
    END IF;
END $$;

-- Los datos de clasificación del producto (tipo 8) por su clave, UPC o EAN.
CREATE OR REPLACE FUNCTION public.fn_MELVIFEN_ClasificacionProducto(pClave varchar)
RETURNS TABLE (ID_Producto_Clasificacion bigint, prd_Claveproducto varchar, Prd_SKU varchar, Prd_EAN varchar, Prd_UPC varchar,
    cla_ClasificacionSugerida varchar, cla_FraccionArancelaria varchar, cla_Clasificado boolean, cla_FechaClasificacion timestamp,
    cla_Usaurio varchar, cla_Producto_DescripcionWMS varchar, cla_Producto_DescripcionPedimento varchar,
    Pve_DescripcionVerificacion varchar, cla_DescripcionPrevio varchar, Imp_ORIGIN varchar, ID_PaisOrigenTrafico varchar,
    ID_PaisOrigenPrevio int, cla_PaisVendedor varchar, cla_Composicion varchar, cla_Observaciones varchar,
    cla_TallaNotas varchar, cla_Talla int, Id_UnidadMedidaComercial int, cla_SeRequiereUVA boolean,
    cla_ProductoPrimeraVez boolean, cla_ProductoExotico boolean, ID_Genero int, ID_Corte int, ID_Forro int, ID_Suela int,
    ID_Uso int, ID_PartesCubre int, ID_SistemaFabricacion int, cla_TipoPrenda varchar, ID_Tejido int, cla_Acabado varchar,
    ID_TipoAplicacion int, cla_Especie varchar, cla_ConfirmaPrevio boolean, cla_FechaConfirmaPrevio timestamp,
    cla_UsaurioPrevio varchar)
LANGUAGE sql STABLE AS $$
    SELECT p.id_producto::bigint, p.prd_claveproducto, p.prd_sku, p.prd_ean, p.prd_upc,
        c.cla_clasificacionsugerida, c.cla_fraccionarancelaria, coalesce(c.cla_clasificado, false), c.cla_fechaclasificacion,
        nullif(trim(coalesce(u.per_nombre, '') || ' ' || coalesce(u.per_paterno, '')), '')::varchar,
        coalesce(c.cla_producto_descripcionwms, p.prd_descripcion), c.cla_producto_descripcionpedimento,
        v.pve_descripcionverificacion, c.cla_descripcionprevio, c.imp_origin, c.id_paisorigentrafico,
        c.id_paisorigenprevio, c.cla_paisvendedor, c.cla_composicion, c.cla_observaciones,
        c.cla_tallanotas, c.cla_talla, c.id_unidadmedidacomercial, coalesce(v.pve_requiereuva, false),
        coalesce(c.cla_productoprimeravez, true), coalesce(c.cla_productoexotico, false), c.id_genero, c.id_corte,
        c.id_forro, c.id_suela, c.id_uso, c.id_partescubre, c.id_sistemafabricacion, c.cla_tipoprenda, c.id_tejido,
        c.cla_acabado, c.id_tipoaplicacion, c.cla_especie, coalesce(c.cla_confirmaprevio, false), c.cla_fechaconfirmaprevio,
        nullif(trim(coalesce(up.per_nombre, '') || ' ' || coalesce(up.per_paterno, '')), '')::varchar
    FROM melvifen_producto p
    LEFT JOIN melvifen_productoclasificacion c ON c.producto = p.id_producto
    LEFT JOIN melvifen_productoverificacion v ON v.producto = p.id_producto
    LEFT JOIN melvifen_persona u ON u.id_persona = c.id_personausuario
    LEFT JOIN melvifen_persona up ON up.id_persona = c.id_personaprevio
    WHERE p.id_producto = coalesce(public.fn_MELVIFEN_ProductoPorClave(pClave),
        (SELECT e.id_producto FROM melvifen_producto e WHERE e.prd_ean = trim(pClave) ORDER BY e.id_producto LIMIT 1));
$$;

-- Normas del producto (como las define la verificación).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaNormasProducto(claveproducto varchar)
RETURNS TABLE (ID_NormaProducto int, ID_TipoNorma int, ID_Norma int, Nom_Nombre varchar, Tno_Descripcion varchar,
    Usuario varchar, Npr_FechaRegistro timestamp)
LANGUAGE sql STABLE AS $$
    SELECT np.id_normaproducto, np.id_tiponorma, np.id_norma, n.nom_nombre, t.tno_descripcion,
        trim(coalesce(u.per_nombre, '') || ' ' || coalesce(u.per_paterno, ''))::varchar, np.npr_fecharegistro
    FROM melvifen_normaproducto np
    JOIN melvifen_norma n ON n.id_norma = np.id_norma
    LEFT JOIN melvifen_tiponorma t ON t.id_tiponorma = np.id_tiponorma
    LEFT JOIN melvifen_persona u ON u.id_persona = np.id_personausuario
    WHERE np.id_producto = public.fn_MELVIFEN_ProductoPorClave(sp_MELVIFEN_ConsultaNormasProducto.claveproducto)
    ORDER BY np.id_normaproducto;
$$;

-- Profepa y discrepancias: todo el catálogo, con las que tiene marcadas el producto.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaProfepa(ClaveProducto varchar DEFAULT '')
RETURNS TABLE (ID_Profepa int, Pro_Clave varchar, Pro_NombreComun varchar, Pro_NombreCientifico varchar,
    Pro_Apendice varchar, Pro_Descripcion varchar, Seleccionado boolean)
LANGUAGE sql STABLE AS $$
    SELECT f.id_profepa, f.pro_clave, f.pro_nombrecomun, f.pro_nombrecientifico, f.pro_apendice, f.pro_descripcion,
        EXISTS (SELECT 1 FROM melvifen_productoprofepa pp WHERE pp.id_profepa = f.id_profepa
                AND pp.producto = public.fn_MELVIFEN_ProductoPorClave(sp_MELVIFEN_ConsultaProfepa.ClaveProducto))
    FROM melvifen_profepa f ORDER BY f.pro_nombrecomun;
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaDiscrepancias(ClaveProducto varchar DEFAULT '')
RETURNS TABLE (ID_Discrepancia int, Dis_Descripcion varchar, Seleccionado boolean)
LANGUAGE sql STABLE AS $$
    SELECT d.id_discrepancia, d.dis_descripcion,
        EXISTS (SELECT 1 FROM melvifen_productodiscrepancia pd WHERE pd.id_discrepancia = d.id_discrepancia
                AND pd.producto = public.fn_MELVIFEN_ProductoPorClave(sp_MELVIFEN_ConsultaDiscrepancias.ClaveProducto))
    FROM melvifen_discrepancia d ORDER BY d.id_discrepancia;
$$;

-- Deja marcadas en el producto las especies (o discrepancias) de la lista "id|id|...".
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ProductoProfepa(ClaveProducto varchar, sID_Profepa varchar DEFAULT '')
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
DECLARE
    vProducto int := public.fn_MELVIFEN_ProductoPorClave(sp_MELVIFEN_ProductoProfepa.ClaveProducto);
BEGIN
    IF vProducto IS NULL THEN
        RETURN QUERY SELECT 1, ('No existe el producto ' || coalesce(sp_MELVIFEN_ProductoProfepa.ClaveProducto, '') || '.')::varchar;
        RETURN;
    END IF;
    DELETE FROM melvifen_productoprofepa pp WHERE pp.producto = vProducto;
    INSERT INTO melvifen_productoprofepa (producto, id_profepa)
    SELECT DISTINCT vProducto, s::int FROM unnest(string_to_array(coalesce(sp_MELVIFEN_ProductoProfepa.sID_Profepa, ''), '|')) s
    WHERE s <> '';
    RETURN QUERY SELECT 0, ''::varchar;
END $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ProductoDiscrepancia(ClaveProducto varchar, sID_Discrepancia varchar DEFAULT '')
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
DECLARE
    vProducto int := public.fn_MELVIFEN_ProductoPorClave(sp_MELVIFEN_ProductoDiscrepancia.ClaveProducto);
BEGIN
    IF vProducto IS NULL THEN
        RETURN QUERY SELECT 1, ('No existe el producto ' || coalesce(sp_MELVIFEN_ProductoDiscrepancia.ClaveProducto, '') || '.')::varchar;
        RETURN;
    END IF;
    DELETE FROM melvifen_productodiscrepancia pd WHERE pd.producto = vProducto;
    INSERT INTO melvifen_productodiscrepancia (producto, id_discrepancia)
    SELECT DISTINCT vProducto, s::int FROM unnest(string_to_array(coalesce(sp_MELVIFEN_ProductoDiscrepancia.sID_Discrepancia, ''), '|')) s
    WHERE s <> '';
    UPDATE melvifen_productoclasificacion c
    SET cla_discrepancia = EXISTS (SELECT 1 FROM melvifen_productodiscrepancia pd WHERE pd.producto = vProducto)
    WHERE c.producto = vProducto;
    RETURN QUERY SELECT 0, ''::varchar;
END $$;

-- Kits: los componentes del producto, agregar uno y quitar uno.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaProductoKit(ClaveProducto varchar DEFAULT '')
RETURNS TABLE (ID_SubProducto int, Prd_ClaveProducto varchar, Prd_Descripcion varchar, Prk_Cantidad numeric)
LANGUAGE sql STABLE AS $$
    SELECT s.id_producto, s.prd_claveproducto, s.prd_descripcion, k.pkd_cantidad
    FROM melvifen_productokitdetalle k JOIN melvifen_producto s ON s.id_producto = k.id_producto
    WHERE k.id_productokit = public.fn_MELVIFEN_ProductoPorClave(sp_MELVIFEN_ConsultaProductoKit.ClaveProducto)
    ORDER BY s.prd_claveproducto;
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ProductoKit(ClaveProducto varchar, ID_SubProducto int, Cantidad numeric DEFAULT 0)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
DECLARE
    vProducto int := public.fn_MELVIFEN_ProductoPorClave(sp_MELVIFEN_ProductoKit.ClaveProducto);
BEGIN
    IF vProducto IS NULL THEN
        RETURN QUERY SELECT 1, ('No existe el producto ' || coalesce(sp_MELVIFEN_ProductoKit.ClaveProducto, '') || '.')::varchar;
    ELSIF vProducto = sp_MELVIFEN_ProductoKit.ID_SubProducto THEN
        RETURN QUERY SELECT 1, 'Un producto no puede ser componente de sí mismo.'::varchar;
    ELSE
        INSERT INTO melvifen_productokitdetalle AS k (id_productokit, id_producto, pkd_cantidad)
        VALUES (vProducto, sp_MELVIFEN_ProductoKit.ID_SubProducto, greatest(coalesce(sp_MELVIFEN_ProductoKit.Cantidad, 0), 1))
        ON CONFLICT (id_productokit, id_producto) DO UPDATE SET pkd_cantidad = EXCLUDED.pkd_cantidad;
        RETURN QUERY SELECT 0, ''::varchar;
    END IF;
END $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ActualizaProductoKit(ClaveProducto varchar, ID_SubProducto int)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
BEGIN
    DELETE FROM melvifen_productokitdetalle k
    WHERE k.id_productokit = public.fn_MELVIFEN_ProductoPorClave(sp_MELVIFEN_ActualizaProductoKit.ClaveProducto)
      AND k.id_producto = sp_MELVIFEN_ActualizaProductoKit.ID_SubProducto;
    RETURN QUERY SELECT 0, ''::varchar;
END $$;

-- Productos por clave o descripción (para elegir los componentes de un kit).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatProductos(Busqueda varchar DEFAULT '')
RETURNS TABLE (ID_Producto int, Prd_ClaveProducto varchar, Prd_Descripcion varchar)
LANGUAGE sql STABLE AS $$
    SELECT p.id_producto, p.prd_claveproducto, (p.prd_claveproducto || ' - ' || coalesce(p.prd_descripcion, ''))::varchar
    FROM melvifen_producto p
    WHERE p.prd_claveproducto ILIKE '%' || coalesce(sp_MELVIFEN_ConsultaCatProductos.Busqueda, '') || '%'
       OR p.prd_descripcion ILIKE '%' || coalesce(sp_MELVIFEN_ConsultaCatProductos.Busqueda, '') || '%'
    ORDER BY p.prd_claveproducto LIMIT 50;
$$;

-- Productos por clave (búsqueda de la página; los nombres de columna son los de las propiedades que llena asignaValores).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaProducto(Prd_ClaveProducto varchar DEFAULT '', Tipo int DEFAULT 0,
    ticket varchar DEFAULT '', ID_ProductoNegocio varchar DEFAULT NULL)
RETURNS TABLE ("ID_Producto" int, "Prd_ClaveProducto" varchar, "Prd_Descripcion" varchar, "Prd_UPC" varchar, "Prd_SKU" varchar, "Prd_EAN" varchar)
LANGUAGE sql STABLE AS $$
    SELECT p.id_producto, p.prd_claveproducto, p.prd_descripcion, p.prd_upc, p.prd_sku, p.prd_ean
    FROM melvifen_producto p
    WHERE p.prd_claveproducto ILIKE '%' || coalesce(sp_MELVIFEN_ConsultaProducto.Prd_ClaveProducto, '') || '%'
    ORDER BY p.prd_claveproducto;
$$;

-- Guarda la clasificación del producto (por su clave).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ProductoClasificacionCabEdit(ID_Producto_Clasificacion bigint DEFAULT 0,
    ID_Producto int DEFAULT 0, ID_PersonaUsuario int DEFAULT 0, ID_PaisOrigen varchar DEFAULT '-1',
    ID_UnidadMedidaComercial int DEFAULT -1, cla_FraccionArancelaria varchar DEFAULT '', cla_Talla int DEFAULT -1,
    cla_Composicion varchar DEFAULT '', cla_ProductoPrimeraVez int DEFAULT 0, cla_ProductoExotico int DEFAULT 0,
    cla_Clasificado int DEFAULT 0, prd_CLaveProdcto varchar DEFAULT '', cla_Observaciones varchar DEFAULT '',
    cla_ClasificacionSugerida varchar DEFAULT '', cla_ClasificacionConfirmada varchar DEFAULT '',
    cla_Producto_DescripcionWMS varchar DEFAULT '', cla_Producto_DescripcionPedimento varchar DEFAULT '',
    cla_Producto_DescripcionCliente varchar DEFAULT '', cla_PaisVendedor varchar DEFAULT '-1', ID_Genero int DEFAULT -1,
    ID_Corte int DEFAULT -1, ID_Forro int DEFAULT -1, ID_Suela int DEFAULT -1, ID_Uso int DEFAULT -1,
    ID_PartesCubre int DEFAULT -1, ID_SistemaFabricacion int DEFAULT -1, cla_TipoPrenda varchar DEFAULT '',
    ID_Tejido int DEFAULT -1, cla_Acabado varchar DEFAULT '', cla_PorcentajeExotico int DEFAULT 0,
    cla_Especie varchar DEFAULT '', cla_NumeroControl varchar DEFAULT '', cla_Factura varchar DEFAULT '',
    ID_TipoAplicacion int DEFAULT -1, cla_Producto_DescripcionPrevio varchar DEFAULT '', cla_ConfirmaPrevio int DEFAULT 0)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    vProducto int := public.fn_MELVIFEN_ProductoPorClave(prd_CLaveProdcto);
BEGIN
    IF vProducto IS NULL THEN
        RETURN QUERY SELECT 1, ('No existe el producto ' || coalesce(prd_CLaveProdcto, '') || '.')::varchar;
        RETURN;
    END IF;

    INSERT INTO melvifen_productoclasificacion AS c (producto, id_personausuario, id_paisorigenprevio,
        id_unidadmedidacomercial, cla_fraccionarancelaria, cla_talla, cla_composicion, cla_productoprimeravez,
        cla_productoexotico, cla_clasificado, cla_fechaclasificacion, cla_observaciones, cla_clasificacionsugerida,
        cla_clasificacionconfirmada, cla_confirmado, cla_producto_descripcionwms, cla_producto_descripcionpedimento,
        cla_producto_descripcioncliente, cla_paisvendedor, id_genero, id_corte, id_forro, id_suela, id_uso,
        id_partescubre, id_sistemafabricacion, cla_tipoprenda, id_tejido, cla_acabado, cla_porcentajeexotico,
        cla_especie, cla_numerocontrol, cla_factura, id_tipoaplicacion, cla_descripcionprevio, cla_confirmaprevio,
        cla_fechaconfirmaprevio, id_personaprevio)
    VALUES (vProducto, ID_PersonaUsuario, nullif(ID_PaisOrigen, '-1')::int,
        nullif(ID_UnidadMedidaComercial, -1), trim(cla_FraccionArancelaria), nullif(cla_Talla, -1), cla_Composicion,
        cla_ProductoPrimeraVez = 1, cla_ProductoExotico = 1, cla_Clasificado = 1,
        CASE WHEN cla_Clasificado = 1 THEN now() END, cla_Observaciones, cla_ClasificacionSugerida,
        cla_ClasificacionConfirmada, coalesce(cla_ClasificacionConfirmada, '') <> '', cla_Producto_DescripcionWMS,
        cla_Producto_DescripcionPedimento, cla_Producto_DescripcionCliente, nullif(cla_PaisVendedor, '-1'),
        nullif(ID_Genero, -1), nullif(ID_Corte, -1), nullif(ID_Forro, -1), nullif(ID_Suela, -1), nullif(ID_Uso, -1),
        nullif(ID_PartesCubre, -1), nullif(ID_SistemaFabricacion, -1), cla_TipoPrenda, nullif(ID_Tejido, -1), cla_Acabado,
        cla_PorcentajeExotico, cla_Especie, cla_NumeroControl, cla_Factura, nullif(ID_TipoAplicacion, -1),
        cla_Producto_DescripcionPrevio, cla_ConfirmaPrevio = 1,
        CASE WHEN cla_ConfirmaPrevio = 1 THEN now() END, CASE WHEN cla_ConfirmaPrevio = 1 THEN ID_PersonaUsuario END)
    ON CONFLICT (producto) DO UPDATE SET
        id_personausuario = EXCLUDED.id_personausuario, id_paisorigenprevio = EXCLUDED.id_paisorigenprevio,
        id_unidadmedidacomercial = EXCLUDED.id_unidadmedidacomercial,
        cla_fraccionarancelaria = EXCLUDED.cla_fraccionarancelaria, cla_talla = EXCLUDED.cla_talla,
        cla_composicion = EXCLUDED.cla_composicion, cla_productoprimeravez = EXCLUDED.cla_productoprimeravez,
        cla_productoexotico = EXCLUDED.cla_productoexotico, cla_clasificado = EXCLUDED.cla_clasificado,
        cla_fechaclasificacion = CASE WHEN EXCLUDED.cla_clasificado THEN coalesce(c.cla_fechaclasificacion, now()) END,
        cla_observaciones = EXCLUDED.cla_observaciones, cla_clasificacionsugerida = EXCLUDED.cla_clasificacionsugerida,
        cla_clasificacionconfirmada = EXCLUDED.cla_clasificacionconfirmada, cla_confirmado = EXCLUDED.cla_confirmado,
        cla_producto_descripcionwms = EXCLUDED.cla_producto_descripcionwms,
        cla_producto_descripcionpedimento = EXCLUDED.cla_producto_descripcionpedimento,
        cla_paisvendedor = EXCLUDED.cla_paisvendedor, id_genero = EXCLUDED.id_genero, id_corte = EXCLUDED.id_corte,
        id_forro = EXCLUDED.id_forro, id_suela = EXCLUDED.id_suela, id_uso = EXCLUDED.id_uso,
        id_partescubre = EXCLUDED.id_partescubre, id_sistemafabricacion = EXCLUDED.id_sistemafabricacion,
        cla_tipoprenda = EXCLUDED.cla_tipoprenda, id_tejido = EXCLUDED.id_tejido, cla_acabado = EXCLUDED.cla_acabado,
        cla_porcentajeexotico = EXCLUDED.cla_porcentajeexotico, cla_especie = EXCLUDED.cla_especie,
        cla_numerocontrol = EXCLUDED.cla_numerocontrol, cla_factura = EXCLUDED.cla_factura,
        id_tipoaplicacion = EXCLUDED.id_tipoaplicacion, cla_descripcionprevio = EXCLUDED.cla_descripcionprevio,
        cla_confirmaprevio = EXCLUDED.cla_confirmaprevio,
        cla_fechaconfirmaprevio = CASE WHEN EXCLUDED.cla_confirmaprevio THEN coalesce(c.cla_fechaconfirmaprevio, now()) END,
        id_personaprevio = CASE WHEN EXCLUDED.cla_confirmaprevio THEN coalesce(c.id_personaprevio, EXCLUDED.id_personaprevio) END;

    RETURN QUERY SELECT 0, ''::varchar;
END $$;

-- Alta de un producto (clsMELVIFEN_Cat_Producto.GuardaProducto, OptWeb 1).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_Producto(OptWeb int DEFAULT 0, ID_Producto int DEFAULT NULL,
    ID_ProductoFamilia varchar DEFAULT NULL, ID_Fabricante varchar DEFAULT NULL, ID_Pais varchar DEFAULT NULL,
    ID_ProductoTipo varchar DEFAULT NULL, ID_Marca varchar DEFAULT NULL, ID_UnidadMedida varchar DEFAULT NULL,
    ID_PersonaUsuario int DEFAULT NULL, ID_EntidadNegocio varchar DEFAULT NULL, ID_ProductoPresentacion varchar DEFAULT NULL,
    Prd_ClaveProducto varchar DEFAULT NULL, Prd_ClaveProducto2 varchar DEFAULT NULL, Prd_Descripcion varchar DEFAULT NULL,
    Prd_ContenidoPorUnidad varchar DEFAULT NULL, Prd_Color varchar DEFAULT NULL, Prd_PesoNeto varchar DEFAULT NULL,
    Prd_PesoBruto varchar DEFAULT NULL, Prd_Coleccion varchar DEFAULT NULL, Prd_SubColeccion varchar DEFAULT NULL,
    Prd_Grupo varchar DEFAULT NULL, Prd_SubGrupo varchar DEFAULT NULL, Prd_Temporada varchar DEFAULT NULL,
    Prd_Modelo varchar DEFAULT NULL, Prd_Alto varchar DEFAULT NULL, Prd_Largo varchar DEFAULT NULL,
    Prd_Ancho varchar DEFAULT NULL, Prd_ContenidoPorPallet varchar DEFAULT NULL, Prd_UPC varchar DEFAULT NULL,
    ID_ProductoComportamiento varchar DEFAULT NULL, Prd_UPCUnidad varchar DEFAULT NULL,
    Prd_ContenidoPorCaja varchar DEFAULT NULL, Prd_CostoUnitario varchar DEFAULT NULL,
    ID_MaterialPeligroso varchar DEFAULT NULL, Prd_CantidadMaximaLote varchar DEFAULT NULL,
    ExistenciaMinima varchar DEFAULT NULL, ExistenciaMaxima varchar DEFAULT NULL, prd_EAN varchar DEFAULT NULL,
    prd_Talla varchar DEFAULT NULL, ID_ProductoNegocio varchar DEFAULT NULL)
RETURNS TABLE (Error int, ErrorDesc varchar, ID_ProductoNuevo int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    vProducto int;
BEGIN
    IF coalesce(trim(Prd_ClaveProducto), '') = '' THEN
        RETURN QUERY SELECT 1, 'La clave del producto es un dato requerido.'::varchar, NULL::int;
    ELSIF EXISTS (SELECT 1 FROM melvifen_producto p WHERE upper(p.prd_claveproducto) = upper(trim(Prd_ClaveProducto))) THEN
        RETURN QUERY SELECT 1, ('Ya existe el producto ' || trim(Prd_ClaveProducto) || '.')::varchar, NULL::int;
    ELSE
        LOCK TABLE melvifen_producto IN EXCLUSIVE MODE;
        SELECT coalesce(max(p.id_producto), 0) + 1 INTO vProducto FROM melvifen_producto p;
        INSERT INTO melvifen_producto (id_producto, prd_claveproducto, prd_descripcion, prd_upc, prd_ean, id_pais, talla, modelo, id_personausuario)
        VALUES (vProducto, trim(Prd_ClaveProducto), Prd_Descripcion, nullif(Prd_UPC, ''), prd_EAN, ID_Pais, prd_Talla,
            Prd_Modelo, ID_PersonaUsuario);
        RETURN QUERY SELECT 0, ''::varchar, vProducto;
    END IF;
END $$;

-- Bitácora de lo enviado a SIR y su resultado.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_Wst_07R(wst07_Cliente varchar, wst07_Parte varchar, wst07_DescripcionAA varchar,
    ID_PaisOriDest01 int, ID_PaisCompVend01 int, wst07_Fraccion varchar, wst07_Observaciones varchar, wst07_NomUVA varchar,
    ID_Persona int, wst07_MetodoWS varchar, wst07_ResultadoWS varchar, wst07_Referencia varchar DEFAULT '',
    wst07_Factura varchar DEFAULT '', wst07_Partida int DEFAULT 0)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    INSERT INTO melvifen_wst_07r (wst07_cliente, wst07_parte, wst07_descripcionaa, id_paisoridest01, id_paiscompvend01,
        wst07_fraccion, wst07_observaciones, wst07_nomuva, id_persona, wst07_metodows, wst07_resultadows,
        wst07_referencia, wst07_factura, wst07_partida)
    VALUES (wst07_Cliente, wst07_Parte, wst07_DescripcionAA, ID_PaisOriDest01, ID_PaisCompVend01,
        wst07_Fraccion, wst07_Observaciones, wst07_NomUVA, ID_Persona, wst07_MetodoWS, wst07_ResultadoWS,
        wst07_Referencia, wst07_Factura, wst07_Partida);
    RETURN QUERY SELECT 0, ''::varchar;
END $$;

-- Datos de arranque (FH_LORRENIA). Países, tallas y normas (los usa también la verificación).
INSERT INTO fh_lorrenia.melvifen_pais (id_pais, id_paisaepto, pai_clave, pai_descripcion) VALUES
    ('MEX', 6001, 'MX', 'México'), ('USA', 6002, 'US', 'Estados Unidos'), ('CHN', 6003, 'CN', 'China'),
    ('VNM', 6004, 'VN', 'Vietnam'), ('ESP', 6005, 'ES', 'España')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_talla (id_talla, tal_descripcion) VALUES
    (6001, 'CH'), (6002, 'M'), (6003, 'G'), (6004, 'EG'), (6005, 'Unitalla')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_norma (id_norma, nom_nombre) VALUES
    (6001, 'NOM-004-SCFI-2006 Información comercial de productos textiles'),
    (6002, 'NOM-015-SCFI-2007 Información comercial de juguetes'),
    (6003, 'NOM-020-SCFI-1997 Información comercial de cueros y calzado'),
    (6004, 'NOM-024-SCFI-2013 Información comercial de aparatos electrónicos'),
    (6005, 'NOM-050-SCFI-2004 Información comercial general de productos')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_tiponorma (id_tiponorma, tno_descripcion, tno_verificacion) VALUES
    (1, 'Norma de clasificación', 0), (2, 'Norma de verificación (UVA)', 1),
    (3, 'Norma de la autoridad aduanera', 0), (4, 'Norma de etiquetado', 1)
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_unidadmedida VALUES
    (5001, 'Pieza'), (5002, 'Par'), (5003, 'Juego'), (5004, 'Kilogramo'), (5005, 'Metro')
ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_genero VALUES (5001, 'Dama'), (5002, 'Caballero'), (5003, 'Niño'), (5004, 'Unisex')
ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_corte VALUES (5001, 'Piel'), (5002, 'Textil'), (5003, 'Sintético') ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_forro VALUES (5001, 'Piel'), (5002, 'Textil'), (5003, 'Sin forro') ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_suela VALUES (5001, 'Hule'), (5002, 'Piel'), (5003, 'Plástico') ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_uso VALUES (5001, 'Casual'), (5002, 'Deportivo'), (5003, 'Vestir') ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_partescubre VALUES (5001, 'Tobillo'), (5002, 'Rodilla'), (5003, 'Sin cubrir el tobillo')
ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_sistemafabricacion VALUES (5001, 'Pegado'), (5002, 'Cosido'), (5003, 'Vulcanizado')
ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_tejido VALUES (5001, 'Punto'), (5002, 'Plano'), (5003, 'No tejido') ON CONFLICT DO NOTHING;
-- El tipo de aplicación es el tipo de exótico de SIR (un byte).
INSERT INTO fh_lorrenia.melvifen_tipoaplicacion VALUES (1, 'Piel'), (2, 'Plumas'), (3, 'Madera')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_profepa VALUES
    (5001, 'CITES-II', 'Cocodrilo de río', 'Crocodylus acutus', 'II', 'Piel curtida'),
    (5002, 'CITES-II', 'Pitón reticulada', 'Python reticulatus', 'II', 'Piel curtida'),
    (5003, 'CITES-III', 'Caoba', 'Swietenia macrophylla', 'III', 'Madera aserrada'),
    (5004, 'CITES-II', 'Avestruz', 'Struthio camelus', 'II', 'Piel y plumas')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_discrepancia VALUES
    (5001, 'La descripción de la factura no coincide con la mercancía'),
    (5002, 'El país de origen de la etiqueta es otro'),
    (5003, 'La cantidad recibida no coincide con la factura'),
    (5004, 'La composición de la etiqueta es otra')
ON CONFLICT DO NOTHING;

-- Una bolsa de piel exótica con sus normas, un estuche de regalo (kit) con un componente y otro que se le puede agregar.
INSERT INTO fh_lorrenia.melvifen_producto (id_producto, prd_claveproducto, prd_descripcion, prd_upc, prd_ean, prd_sku) VALUES
    (5001, 'LOR-5001', 'Bolsa de piel de cocodrilo', '750100050001', '7501000500017', 'BO-5001'),
    (5002, 'LOR-5002', 'Estuche de regalo cartera y cinturón', '750100050002', '7501000500024', 'ES-5002'),
    (5003, 'LOR-5003', 'Cartera de piel', '750100050003', '7501000500031', 'CA-5003'),
    (5004, 'LOR-5004', 'Cinturón de piel', '750100050004', '7501000500048', 'CI-5004')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_productoclasificacion (producto, cla_fraccionarancelaria, cla_productoprimeravez,
    cla_clasificacionsugerida, cla_producto_descripcionwms, cla_producto_descripcionpedimento, cla_composicion,
    cla_productoexotico, imp_origin, id_paisorigentrafico, id_paisorigenprevio, cla_paisvendedor, id_unidadmedidacomercial,
    id_tipoaplicacion) VALUES
    (5001, '', true, '42022101', 'Bolsa piel cocodrilo', 'Bolsa de mano de piel de cocodrilo', '100% piel de cocodrilo',
        true, 'ES', 'ESP', 6005, '6005', 5001, 1),
    (5002, '', true, '42023101', 'Estuche regalo', 'Estuche con cartera y cinturón de piel', 'Piel de bovino',
        false, 'MX', 'MEX', 6001, '6001', 5003, NULL)
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_normaproducto (id_normaproducto, id_producto, id_tiponorma, id_norma, id_personausuario) VALUES
    (5001, 5001, 1, 6003, 101), (5002, 5001, 3, 6005, 101)
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_productoprofepa VALUES (5001, 5001) ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_productokitdetalle VALUES (5002, 5003, 1) ON CONFLICT DO NOTHING;

-- Las dos llegan en el control CTL-5001 de la aduana de Manzanillo (página de inicio).
CREATE SCHEMA IF NOT EXISTS fh_aduana_manzanillo;
INSERT INTO melvifen.melvifen_aduana (id_aduana, adu_nombre, adu_clave, adu_seccion, adu_basedatos) VALUES
    (5001, 'Manzanillo, Colima', '160', '0', 'FH_ADUANA_MANZANILLO')
ON CONFLICT DO NOTHING;
INSERT INTO melvifen.melvifen_controlpartida (id_controlpartida, cpa_aduana, cpa_basedatos, cpa_numerocontrol, cpa_factura,
    cpa_claveproducto, cpa_descripcion, cpa_bulto, cpa_cantidad, cpa_ubicacion, cpa_fechallegada) VALUES
    (5001, 'FH_ADUANA_MANZANILLO', 'FH_LORRENIA', 'CTL-5001', 'FAC-5001', 'LOR-5001', 'Bolsa de piel de cocodrilo', 'CJ-5001', 12, 'C-01-01', '2026-08-12'),
    (5002, 'FH_ADUANA_MANZANILLO', 'FH_LORRENIA', 'CTL-5001', 'FAC-5001', 'LOR-5002', 'Estuche de regalo cartera y cinturón', 'CJ-5001', 30, 'C-01-01', '2026-08-12')
ON CONFLICT DO NOTHING;
