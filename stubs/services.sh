#!/usr/bin/env bash
# Starts the real servers the stand-in broker hands out (all on 127.0.0.1), each only when it is not yet up:
#   RabbitMQ (Debian's rabbitmq-server) with the message-bus user of stubs/Broker/data/messagebus.json,
#   the FTP server for log upload (Debian's python3-pyftpdlib) with the user and folder of stubs/Broker/data/ftp.json,
#   Xvfb :99 (Notice creates a Windows Forms timer, which needs an X display).
# Ports come from stubs/Broker/data/settings.json. Run from anywhere: bash stubs/services.sh
set -eu
cd "$(dirname "$0")/Broker/data"
PY=/usr/bin/python3
json() { $PY -c "import json,sys; d=json.load(open(sys.argv[1])); print(eval(sys.argv[2]))" "$@"; }
up() { (exec 3<>/dev/tcp/127.0.0.1/"$1") 2>/dev/null; }
wait_up() { for _ in $(seq 1 "$2"); do up "$1" && return 0; sleep 1; done; echo "port $1 did not open" >&2; return 1; }

RABBIT_PORT=$(json settings.json 'd["rabbit"]')
# Erlang's port mapper and the node's distribution port listen on 127.0.0.1 too.
export ERL_EPMD_ADDRESS=127.0.0.1
export RABBITMQ_SERVER_ADDITIONAL_ERL_ARGS="-kernel inet_dist_use_interface {127,0,0,1}"
export RABBITMQ_CTL_ERL_ARGS="$RABBITMQ_SERVER_ADDITIONAL_ERL_ARGS"
if ! up "$RABBIT_PORT"; then
  RABBITMQ_NODE_IP_ADDRESS=127.0.0.1 RABBITMQ_NODE_PORT=$RABBIT_PORT rabbitmq-server -detached
  wait_up "$RABBIT_PORT" 120
  rabbitmqctl -q await_startup >/dev/null
fi
BUS_USER=$(json messagebus.json 'd["user"]')
BUS_PASSWORD=$(json messagebus.json 'd["password"]')
rabbitmqctl -q add_user "$BUS_USER" "$BUS_PASSWORD" >/dev/null 2>&1 || rabbitmqctl -q change_password "$BUS_USER" "$BUS_PASSWORD" >/dev/null
rabbitmqctl -q set_permissions -p / "$BUS_USER" ".*" ".*" ".*" >/dev/null

FTP_PORT=$(json settings.json 'd["ftp"]')
if ! up "$FTP_PORT"; then
  FTP_FOLDER=$(json ftp.json 'd["folder"]')
  mkdir -p "$FTP_FOLDER"
  nohup $PY -m pyftpdlib -i 127.0.0.1 -p "$FTP_PORT" -w -d "$FTP_FOLDER" \
    -u "$(json ftp.json 'd["UserName"]')" -P "$(json ftp.json 'd["Password"]')" >/tmp/backend-ftp.log 2>&1 &
  wait_up "$FTP_PORT" 30
fi

# Display :99 is up when its lock names a live process; else clear what a killed Xvfb left behind.
XPID=; [ -r /tmp/.X99-lock ] && read -r XPID </tmp/.X99-lock || true
if ! { [ -n "$XPID" ] && kill -0 "$XPID" 2>/dev/null && [ -e /tmp/.X11-unix/X99 ]; }; then
  rm -f /tmp/.X11-unix/X99 /tmp/.X99-lock
  nohup Xvfb :99 -nolisten tcp >/tmp/backend-xvfb.log 2>&1 &
  for _ in $(seq 1 30); do [ -e /tmp/.X11-unix/X99 ] && break; sleep 1; done
  [ -e /tmp/.X11-unix/X99 ] || { echo "Xvfb :99 did not start" >&2; exit 1; }
fi
