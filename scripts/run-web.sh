#!/usr/bin/env bash
# Builds the Albelio web program and serves it on Linux under Mono:
#   nginx (127.0.0.1:8080)  --FastCGI-->  fastcgi-mono-server4 (127.0.0.1:9000)
# Runs until Ctrl-C (SIGINT) or SIGTERM, then stops both servers.
#
# Needs what scripts/setup.sh installs (run here if missing): mono-complete,
# mono-fastcgi-server4, nginx-light.
#
# Environment (all optional):
#   ALBELIO_WEB_DIR     app dir (Global.asax, Web.config, bin/, Views/), absolute or
#                       relative to the repo root   [src/Presentation/Albelio.Web]
#   ALBELIO_SKIP_BUILD  1 = do not build
#   ALBELIO_BUILD_CMD   build command to run instead of the default
#                       [dotnet build <ALBELIO_WEB_DIR>/Albelio.Web.csproj -c Debug; for the default
#                       app dir, Albelio.Web.slnf: the web program and the plug-ins of its Plugins/ folder]
#   ALBELIO_HTTP_HOST / ALBELIO_HTTP_PORT   where nginx listens    [127.0.0.1 / 8080]
#   ALBELIO_FCGI_PORT   127.0.0.1 port of the FastCGI server       [9000]
#   ALBELIO_RUN_DIR     dir for the generated nginx.conf, pids, logs, temp files
#                       [a new mktemp dir, removed on a clean stop]
#   ALBELIO_VERBOSE     1 = also echo the Mono server log to this terminal
set -euo pipefail

# A script started in the background by a non-interactive shell (`run-web.sh &`)
# inherits SIGINT as *ignored*, and bash cannot trap a signal ignored on entry,
# so `kill -INT` would do nothing. Re-exec once with SIGINT reset to default.
if [ -z "${ALBELIO_RUN_WEB_REEXEC:-}" ] && env --default-signal=INT true 2>/dev/null; then
  export ALBELIO_RUN_WEB_REEXEC=1
  exec env --default-signal=INT,QUIT bash "$(readlink -f "${BASH_SOURCE[0]}")" "$@"
fi
unset ALBELIO_RUN_WEB_REEXEC

SCRIPT_DIR="$(cd "$(dirname "$(readlink -f "${BASH_SOURCE[0]}")")" && pwd)"
REPO_ROOT="$(cd "$SCRIPT_DIR/.." && pwd)"
cd "$REPO_ROOT"

WEB_DIR="${ALBELIO_WEB_DIR:-src/Presentation/Albelio.Web}"
case "$WEB_DIR" in /*) ;; *) WEB_DIR="$REPO_ROOT/$WEB_DIR" ;; esac
HTTP_HOST="${ALBELIO_HTTP_HOST:-127.0.0.1}"
HTTP_PORT="${ALBELIO_HTTP_PORT:-8080}"
FCGI_HOST=127.0.0.1
FCGI_PORT="${ALBELIO_FCGI_PORT:-9000}"

log() { echo "run-web: $*" >&2; }
die() { log "ERROR: $*"; exit 1; }

# Is anything listening on TCP port $2 (any local address)? Read from /proc rather
# than connecting, since a probe connection makes Mono log "Failed to receive record".
port_open() {
  local hex; hex="$(printf '%04X' "$2")"
  awk -v p=":$hex" '$4 == "0A" && substr($2, length($2) - 4) == p { f = 1 } END { exit !f }' \
    /proc/net/tcp /proc/net/tcp6 2>/dev/null
}

# --- tools ---------------------------------------------------------------------
if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null \
   || ! command -v mono >/dev/null; then
  log "mono / fastcgi-mono-server4 / nginx missing: running scripts/setup.sh"
  bash "$REPO_ROOT/scripts/setup.sh"
fi
NGINX="$(command -v nginx)"
FCGI="$(command -v fastcgi-mono-server4)"

# --- build ---------------------------------------------------------------------
if [ "${ALBELIO_SKIP_BUILD:-0}" != 1 ]; then
  if [ -n "${ALBELIO_BUILD_CMD:-}" ]; then
    log "building: $ALBELIO_BUILD_CMD"
    bash -c "$ALBELIO_BUILD_CMD"
  else
    [ -d "$WEB_DIR" ] || die "app dir $WEB_DIR does not exist (set ALBELIO_WEB_DIR?)"
    csproj="$WEB_DIR/Albelio.Web.csproj"
    if [ ! -f "$csproj" ]; then
      shopt -s nullglob; found=("$WEB_DIR"/*.csproj); shopt -u nullglob
      [ ${#found[@]} -eq 1 ] || die "no Albelio.Web.csproj (or single *.csproj) in $WEB_DIR"
      csproj="${found[0]}"
    fi
    if [ "$WEB_DIR" = "$REPO_ROOT/src/Presentation/Albelio.Web" ]; then csproj="$REPO_ROOT/Albelio.Web.slnf"; fi
    log "building: dotnet build $csproj -c Debug"
    dotnet build "$csproj" -c Debug
  fi
fi

# --- checks --------------------------------------------------------------------
[ -d "$WEB_DIR" ] || die "app dir $WEB_DIR does not exist"
WEB_DIR="$(cd "$WEB_DIR" && pwd -P)"
for f in Web.config Global.asax bin; do
  # ASP.NET looks these up case-sensitively on Linux
  [ -e "$WEB_DIR/$f" ] || die "$WEB_DIR/$f missing (is the app built? names are case-sensitive here)"
done
shopt -s nullglob; dlls=("$WEB_DIR"/bin/*.dll); shopt -u nullglob
[ ${#dlls[@]} -gt 0 ] || die "$WEB_DIR/bin has no assemblies: build first"
for p in "$HTTP_HOST:$HTTP_PORT" "$FCGI_HOST:$FCGI_PORT"; do
  if port_open "${p%:*}" "${p##*:}"; then die "$p is already in use (another run-web.sh?)"; fi
done

# --- run dir + nginx config ----------------------------------------------------
if [ -n "${ALBELIO_RUN_DIR:-}" ]; then
  RUN_DIR="$ALBELIO_RUN_DIR"; mkdir -p "$RUN_DIR"; OWN_RUN_DIR=0
else
  RUN_DIR="$(mktemp -d /tmp/albelio-web.XXXXXX)"; OWN_RUN_DIR=1
fi
RUN_DIR="$(cd "$RUN_DIR" && pwd -P)"
mkdir -p "$RUN_DIR"/{client_body,proxy,fastcgi,uwsgi,scgi}

# nginx workers must be able to write their temp dirs (big uploads are buffered
# to client_body/): as root run them as root, otherwise "user" is ignored anyway.
if [ "$(id -u)" -eq 0 ]; then USER_LINE="user root;"; else USER_LINE=""; fi
conf="$(cat "$SCRIPT_DIR/nginx.conf")"
conf="${conf//@@USER_LINE@@/$USER_LINE}"
conf="${conf//@@RUN_DIR@@/$RUN_DIR}"
conf="${conf//@@APP_DIR@@/$WEB_DIR}"
conf="${conf//@@HTTP_ADDR@@/$HTTP_HOST:$HTTP_PORT}"
conf="${conf//@@FASTCGI_ADDR@@/$FCGI_HOST:$FCGI_PORT}"
printf '%s\n' "$conf" >"$RUN_DIR/nginx.conf"
"$NGINX" -t -q -p "$RUN_DIR/" -e "$RUN_DIR/nginx-error.log" -c "$RUN_DIR/nginx.conf" \
  || die "generated nginx config $RUN_DIR/nginx.conf is invalid"

# --- start / stop --------------------------------------------------------------
FCGI_PID=""; NGINX_PID=""; STOPPING=0

stop_group() { # pid: TERM its process group (setsid made it a leader), then KILL
  local pid="$1" i
  [ -n "$pid" ] || return 0
  kill -TERM -- "-$pid" 2>/dev/null || kill -TERM "$pid" 2>/dev/null || true
  for i in $(seq 1 50); do
    kill -0 -- "-$pid" 2>/dev/null || break
    sleep 0.2
  done
  kill -KILL -- "-$pid" 2>/dev/null || true
  wait "$pid" 2>/dev/null || true
}

cleanup() {
  local rc=$?
  trap - EXIT INT TERM HUP
  [ "$STOPPING" = 1 ] && rc=0
  if [ -n "$NGINX_PID$FCGI_PID" ]; then log "stopping nginx and fastcgi-mono-server4"; fi
  stop_group "$NGINX_PID"
  stop_group "$FCGI_PID"
  if [ "$rc" -eq 0 ] && [ "$OWN_RUN_DIR" = 1 ]; then
    rm -rf "$RUN_DIR"
  else
    log "logs kept in $RUN_DIR"
  fi
  exit "$rc"
}
trap cleanup EXIT
trap 'STOPPING=1; exit 0' INT TERM HUP

# Mono settings for an app written on Windows:
#  MONO_IOMAP=all   case-insensitive paths / '\' separators (ignored by Mono >= 6, see below)
#  --debug          file:line in exception stack traces
export MONO_IOMAP=all
export MONO_ENV_OPTIONS="${MONO_ENV_OPTIONS:---debug}"
export MONO_OPTIONS="${MONO_OPTIONS:-}"
# ASP.NET writes compiled views to $TMPDIR/<user>-temp-aspnet-0
export HOME="${HOME:-/root}"

log "app dir: $WEB_DIR"
log "logs:    $RUN_DIR/fastcgi.log, $RUN_DIR/nginx-error.log, $RUN_DIR/nginx-access.log"
fcgi_args=(--applications="/:$WEB_DIR" --socket="tcp:$FCGI_HOST:$FCGI_PORT"
           --printlog --loglevels=Standard --name=albelio)
if [ "${ALBELIO_VERBOSE:-0}" = 1 ]; then
  ( cd "$WEB_DIR" && exec setsid "$FCGI" "${fcgi_args[@]}" ) \
    > >(tee -a "$RUN_DIR/fastcgi.log") 2>&1 </dev/null &
else
  ( cd "$WEB_DIR" && exec setsid "$FCGI" "${fcgi_args[@]}" ) >"$RUN_DIR/fastcgi.log" 2>&1 </dev/null &
fi
FCGI_PID=$!

for i in $(seq 1 300); do
  port_open "$FCGI_HOST" "$FCGI_PORT" && break
  kill -0 "$FCGI_PID" 2>/dev/null || { tail -n 30 "$RUN_DIR/fastcgi.log" >&2; die "fastcgi-mono-server4 exited"; }
  sleep 0.2
done
port_open "$FCGI_HOST" "$FCGI_PORT" || die "fastcgi-mono-server4 did not listen on $FCGI_HOST:$FCGI_PORT"

setsid "$NGINX" -p "$RUN_DIR/" -e "$RUN_DIR/nginx-error.log" -c "$RUN_DIR/nginx.conf" </dev/null &
NGINX_PID=$!
for i in $(seq 1 100); do
  port_open "$HTTP_HOST" "$HTTP_PORT" && break
  kill -0 "$NGINX_PID" 2>/dev/null || { tail -n 30 "$RUN_DIR/nginx-error.log" >&2; die "nginx exited"; }
  sleep 0.1
done
port_open "$HTTP_HOST" "$HTTP_PORT" || die "nginx did not listen on $HTTP_HOST:$HTTP_PORT"

echo "Albelio at http://$HTTP_HOST:$HTTP_PORT"
echo "(first request compiles the views and takes a while; Ctrl-C stops)"

# Wait until Ctrl-C / SIGTERM (trap -> cleanup) or until one server dies.
set +e
wait -n "$FCGI_PID" "$NGINX_PID"
set -e
log "a server exited on its own"
kill -0 "$FCGI_PID" 2>/dev/null || tail -n 30 "$RUN_DIR/fastcgi.log" >&2
kill -0 "$NGINX_PID" 2>/dev/null || tail -n 30 "$RUN_DIR/nginx-error.log" >&2
exit 1
