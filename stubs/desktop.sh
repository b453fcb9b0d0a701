# Stand-in for the Windows desktop, to be sourced: builds user32/libuser32.so when it is missing,
# creates HKCU\Control Panel\desktop in Mono's registry, as Windows always has it, and exports
# what Mono needs to use them.
stubs=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
[ -f "$stubs/user32/libuser32.so" ] || gcc -shared -fPIC -o "$stubs/user32/libuser32.so" "$stubs/user32/user32.c"
mkdir -p "$HOME/.mono/registry/CurrentUser/control panel/desktop"
export LD_LIBRARY_PATH="$stubs/user32${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
export MONO_IOMAP=all
