#!/usr/bin/env bash
# Starts bin/RFSExplorer.exe against the rfstool stand-in (bin/rfstool.exe) and the sample
# partition 1.0 in stubs/disks: writes config.xml beside the exe, naming the stand-in's folder
# and a temporary folder. With no arguments it copies /pub/File.txt and /pub/Docs/ of 1.0.
set -eu
root=$(cd "$(dirname "$0")/.." && pwd)
temp=${TMPDIR:-/tmp}/rfsexplorer
mkdir -p "$temp"
cat > "$root/bin/config.xml" <<CONFIG
<Config>
	<RFSPath>$root/bin</RFSPath>
	<TemporaryDirectory>$temp</TemporaryDirectory>
	<MainForm>
		<TreeWidth>200</TreeWidth>
		<ListView>
			<Column_LastModified_Width>50</Column_LastModified_Width>
			<Column_Permissions_Width>50</Column_Permissions_Width>
			<Column_Name_Width>50</Column_Name_Width>
			<Column_Size_Width>50</Column_Size_Width>
			<Column_View_Width>LargeIcon</Column_View_Width>
		</ListView>
	</MainForm>
</Config>
CONFIG
if [ $# -eq 0 ]
then
	set -- 1.0 /pub/File.txt /pub/Docs/
fi
cd "$root/bin"
RFSTOOL_DISKS="$root/stubs/disks" MONO_IOMAP=all exec mono RFSExplorer.exe "$@"
