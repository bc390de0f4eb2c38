#!/bin/bash
# Crea (de nuevo) la base de datos wms en PostgreSQL y carga los archivos de esta carpeta en orden.
set -e
cd "$(dirname "$0")"
su postgres -c "psql -q -v ON_ERROR_STOP=1" <<SQL
DROP DATABASE IF EXISTS wms WITH (FORCE);
DO \$\$ BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'wms') THEN CREATE ROLE wms LOGIN PASSWORD 'wms'; END IF;
END \$\$;
CREATE DATABASE wms OWNER wms;
SQL
cat [0-9]*.sql | PGPASSWORD=wms psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U wms -d wms
