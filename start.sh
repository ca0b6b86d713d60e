#!/usr/bin/env bash
# Starts the PDMS stand-in host with the ISO add-in loaded, and the SQL Server stand-in (staff
# table user_info on 127.0.0.1) that fills the window's sign-off lists; ends the SQL stand-in after.
# The add-in's settings file is pointed at that server and at the template share in
# stubs/Pdms/templates. Without a display the host runs under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build ExportISO.slnx -v quiet -nologo
export MONO_IOMAP=all
addin=RenvoZo.ThermalMachinery.ExportISO/bin/Debug/net48
sql=stubs/SqlServer/bin/Debug/net48
port=${SQL_PORT:-14330}
sed -e "s/Server=203\.0\.113\.10;/Server=127.0.0.1,$port;/" \
    -e "s#value=\"[^\"]*pdmsdb\"#value=\"$PWD/stubs/Pdms/templates\"#" \
    RenvoZo.ThermalMachinery.ExportISO/App.config > "$addin/RenvoZo.ThermalMachinery.ExportISO.dll.config"
mono "$sql/SqlServer.exe" "$port" "$sql" &
sqlpid=$!
trap 'kill $sqlpid' EXIT
run=()
[ -n "${DISPLAY:-}" ] || run=(xvfb-run -a)
"${run[@]}" mono stubs/PdmsHost/bin/Debug/net48/PdmsHost.exe "$addin/RenvoZo.ThermalMachinery.ExportISO.dll" stubs/Pdms/model.txt
