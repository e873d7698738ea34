#!/bin/sh
# The shell's installer part, run once before its first start: registers the image strips listed in ImageStrips.txt
# beside it (id, assembly, resource, transparent color) under HKLM Software\SytaTor\Resources\Images\<id>, where the
# shell's image repository loads them from, and the output panes listed in OutputPanes.txt (position, show time 1/0,
# name, also its caption) under HKLM Software\SytaTor\Output\<name>, where the shell's output service reads them.
# Mono keeps HKLM in its machine registry folder (MONO_REGISTRY_PATH, if set), which only root can write. csharp (Mono's
# C# shell) prints only on a failure.
cd "$(dirname "$0")" || exit 1
failure=$(csharp -e 'foreach (string line in System.IO.File.ReadAllLines("ImageStrips.txt")) { string[] strip = line.Split(); using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\SytaTor\Resources\Images\" + strip[0])) { key.SetValue("ResourceAssembly", strip[1]); key.SetValue("ResourceName", strip[2]); key.SetValue("TransparentColor", strip[3]); } }' 2>&1)
[ -z "$failure" ] || { echo "$failure" >&2; exit 1; }
failure=$(csharp -e 'foreach (string line in System.IO.File.ReadAllLines("OutputPanes.txt")) { string[] pane = line.Split(new char[] { (char)32 }, 3); using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\SytaTor\Output\" + pane[2])) { key.SetValue("Position", int.Parse(pane[0])); key.SetValue("ShowTime", int.Parse(pane[1])); key.SetValue("Name", pane[2]); } }' 2>&1)
[ -z "$failure" ] || { echo "$failure" >&2; exit 1; }
