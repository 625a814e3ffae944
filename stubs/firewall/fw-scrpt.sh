#!/bin/sh
# Stand-in for the setup script that lives on the firewall device (not in these sources): it
# reads aio.cfg (and conf.cfg) beside it, prints what it would set up and, for the VPN option,
# adds the OpenVPN connection "Support" and the user "support" to the stand-in firewall's state.
T=$(cd "$(dirname "$0")" && pwd)
S=${FW_STATE:-/tmp/fw-standin/state}
[ -f "$T/aio.cfg" ] || { echo "fw-scrpt: $T/aio.cfg nicht gefunden" >&2; exit 1; }
. "$T/aio.cfg"
[ -f "$T/conf.cfg" ] && echo "Stammdaten aus $T/conf.cfg gelesen"

on() { [ "$1" = y ] && echo "$2"; }
# put TABLE NAME FIELDS: replaces the row NAME of TABLE, with the next free id.
put() {
  awk -F'|' -v n="$2" '$1 != n' "$S/$1" > "$S/$1.new"
  id=$(awk -F'|' 'NR > 1 && $2 + 0 > m { m = $2 + 0 } END { print m + 1 }' "$S/$1.new")
  echo "$2|$id|$3" >> "$S/$1.new" && mv "$S/$1.new" "$S/$1"
}

on "$aio_backup" "Konfiguration wird gesichert"
on "$aio_interface" "Interfaces werden eingerichtet"
on "$aio_inputRules" "Standardregeln werden angelegt"
on "$aio_inputDelRules" "Vorhandene Standardregeln werden entfernt"
on "$aio_inputProxy" "Proxy wird eingerichtet"
on "$aio_inputDS" "Datenschutzregeln werden angelegt"
on "$aio_inputTerraCloud" "TerraCloud-Regeln werden angelegt"
on "$aio_inputWhatsapp" "WhatsApp-Regeln werden angelegt"
on "$aio_input_konnektor" "Konnektor $aio_konnektorIpAddress wird angelegt"
on "$aio_tiRoute" "TI-Route wird angelegt"
on "$aio_input_TK" "TK-Anlage $aio_tkIpAddress wird freigegeben"
on "$aio_ddns" "DynDNS $aio_ddnsHost wird eingerichtet"
on "$aio_enableDoT" "DNS over TLS wird aktiviert"
[ -n "$aio_dnsServer1$aio_dnsServer2" ] && echo "DNS-Server: $aio_dnsServer1 $aio_dnsServer2"
if [ "$aio_inputVPN" = y ]; then
  pw=$(tr -dc 'A-Za-z0-9' < /dev/urandom | head -c 16)
  put openvpn Support "UDP|$aio_VPN_Port|$aio_VPN_Host|10.0.6.0/24|tun1|CS-Support" &&
    put users support "administrator,grp_vpn|Fernwartung" &&
    put passwd support "$pw" || { echo "fw-scrpt: Zustand $S nicht beschreibbar" >&2; exit 1; }
  echo "support;$pw" > "$T/access.txt"
  echo "OpenVPN-Verbindung Support ($aio_VPN_Host:$aio_VPN_Port) und Benutzer support angelegt"
fi
on "$aio_inputReboot" "Die Firewall wird am Ende neu gestartet"
exit 0
