#!/bin/bash
# Arranca WMS Móvil en 127.0.0.1: PostgreSQL con la base de datos wms, el sustituto de SQL Server (1433),
# el servidor SMTP (2525, cada correo se guarda en .run/correo), fastcgi-mono-server4 con la aplicación
# web y los servicios, y nginx en el puerto 8080.
# WMS_RECARGAR=1 vuelve a crear la base de datos con los datos de arranque.
set -e
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
RUN="$ROOT/.run"
mkdir -p "$RUN/nginx-body" "$RUN/nginx-fastcgi" "$RUN/nginx-proxy" "$RUN/correo/tmp" "$RUN/correo/new" "$RUN/correo/cur"

# Compilación
(cd "$ROOT/WMS_m" && [ -d node_modules/bootstrap ] || npm install --no-audit --no-fund --silent)
dotnet build "$ROOT/WMS.slnx" -nologo -v q -clp:ErrorsOnly
dotnet build "$ROOT/stubs/sqlserver" -c Release -nologo -v q -clp:ErrorsOnly -o "$RUN/sqlserver"

# Detiene lo que haya quedado de otro arranque
for p in "$RUN"/*.pid; do [ -f "$p" ] && kill "$(cat "$p")" 2>/dev/null || true; done
sleep 1

# PostgreSQL y la base de datos
service postgresql start > /dev/null
until su postgres -c "psql -qtAc 'select 1'" > /dev/null 2>&1; do sleep 1; done
if [ "$WMS_RECARGAR" = 1 ] || ! su postgres -c "psql -lqt" | cut -d'|' -f1 | grep -qw wms; then
    bash "$ROOT/database/cargar.sh"
fi

cd "$RUN"
nohup /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$RUN/correo" > "$RUN/smtp.log" 2>&1 &
echo $! > "$RUN/smtp.pid"
nohup dotnet "$RUN/sqlserver/SqlServerStandIn.dll" > "$RUN/sqlserver.log" 2>&1 &
echo $! > "$RUN/sqlserver.pid"

# Aplicaciones web: ruta virtual y carpeta
APPS="/:$ROOT/WMS_m,/PriveLio:$ROOT/PriveLio,/FH_wsDMS:$ROOT/FH_wsDMS,/wsWMS_IXLATO:$ROOT/wsWMS_IXLATO,/PRIRORIX:$ROOT/stubs/PRIRORIX,/SIRPartes:$ROOT/stubs/SIRPartes"
nohup fastcgi-mono-server4 /applications="$APPS" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
sed -e "s|RUNDIR|$RUN|g; s|ROOT|$ROOT|g" "$ROOT/scripts/nginx.conf" > "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf"

# Espera a que cada aplicación responda, una tras otra (Mono crea cada dominio con la primera petición)
for u in MELVIFEN_InicioSesionEs.aspx PriveLio/PriveLio.asmx FH_wsDMS/WS_01.asmx wsWMS_IXLATO/Service1.asmx PRIRORIX/Wst_44.asmx SIRPartes/Partes.svc; do
    for i in $(seq 1 120); do
        [ "$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:8080/$u")" = 200 ] && break
        sleep 1
    done
done
echo "WMS Móvil: http://127.0.0.1:8080/MELVIFEN_InicioSesionEs.aspx?Per=FH_LORRENIA"
echo "Correo enviado: $RUN/correo"
