#!/bin/sh
# The shell's installer part, run once before its first start: registers the image strips listed in ImageStrips.txt
# beside it (id, assembly, resource, transparent color) under HKLM Software\SytaTor\Resources\Images\<id>, where the
# shell's image repository loads them from. Mono keeps HKLM in its machine registry folder (MONO_REGISTRY_PATH, if set),
# which only root can write. csharp (Mono's C# shell) prints only on a failure.
cd "$(dirname "$0")" || exit 1
failure=$(csharp -e 'foreach (string line in System.IO.File.ReadAllLines("ImageStrips.txt")) { string[] strip = line.Split(); using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\SytaTor\Resources\Images\" + strip[0])) { key.SetValue("ResourceAssembly", strip[1]); key.SetValue("ResourceName", strip[2]); key.SetValue("TransparentColor", strip[3]); } }' 2>&1)
[ -z "$failure" ] || { echo "$failure" >&2; exit 1; }
