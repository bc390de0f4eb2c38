#!/bin/bash
# Compila, arranca WMS Móvil con la base de datos de arranque y ejecuta las pruebas.
# Termina con la línea "N passed, N failed".
set -e
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
WMS_RECARGAR=1 bash "$ROOT/scripts/start.sh"
dotnet build "$ROOT/tests/WMS.Tests" -nologo -v q -clp:ErrorsOnly -o "$ROOT/.run/pruebas"
export WMS_CORREO="$ROOT/.run/correo"
set +e
mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    "$ROOT/.run/pruebas/WMS.Tests.dll" -noshadow -xml "$ROOT/.run/pruebas.xml"
rc=$?
set -e
python3 - "$ROOT/.run/pruebas.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find('assembly')
print('%s passed, %s failed' % (a.get('passed'), int(a.get('failed')) + int(a.get('errors', 0))))
PY
exit $rc
