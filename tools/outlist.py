#!/usr/bin/env python3
"""Finds the files of src/ that compile with what exists, and writes the rest to src/OutOfBuild.props.

Builds src/Program.csproj again and again, each time leaving out every file that had an error,
until a build passes. Files named in tools/twins.txt (path, then the reason) stay out always.
Usage: python3 tools/outlist.py [--keep]   (--keep starts from the current out-list instead of from none)
"""
import os, re, subprocess, sys, html

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
PROPS = os.path.join(ROOT, "src", "OutOfBuild.props")
TWINS = os.path.join(ROOT, "tools", "twins.txt")
ERR = re.compile(r"^(?:\s*\d+>)?(.+?\.cs)\(\d+,\d+\): error (CS\d+): (.*?)(?: \[.*\])?$")


def read_twins():
    twins = {}
    if os.path.exists(TWINS):
        for line in open(TWINS, encoding="utf-8"):
            line = line.strip()
            if line and not line.startswith("#"):
                path, _, why = line.partition("\t")
                twins[path] = "twin: " + why
    return twins


def read_props():
    out = {}
    for m in re.finditer(r'<Compile Remove="([^"]+)" />(?: <!-- (.*?) -->)?', open(PROPS, encoding="utf-8").read()):
        out[m.group(1)] = html.unescape(m.group(2) or "")
    return out


def write_props(out):
    lines = ["<Project>", "  <!-- Files of src/ still out of the build, each with the first error that kept it out (tools/outlist.py). -->", "  <ItemGroup>"]
    for path in sorted(out):
        why = out[path].replace("--", "- -")
        lines.append('    <Compile Remove="%s" /> <!-- %s -->' % (path, html.escape(why, quote=False)))
    lines += ["  </ItemGroup>", "</Project>", ""]
    open(PROPS, "w", encoding="utf-8").write("\n".join(lines))


def build():
    r = subprocess.run(["dotnet", "build", os.path.join(ROOT, "src", "Program.csproj"), "-nologo", "-clp:NoSummary",
                        "-v:q", "-p:WarningLevel=0"], capture_output=True, text=True, cwd=ROOT)
    errs = {}
    for line in r.stdout.splitlines():
        m = ERR.match(line.strip())
        if not m:
            continue
        path = os.path.relpath(m.group(1).replace("\\", "/"), os.path.join(ROOT, "src"))
        if path.startswith(".."):
            sys.exit("error outside src/: " + line)
        errs.setdefault(path, "%s %s" % (m.group(2), m.group(3)[:160]))
    if r.returncode != 0 and not errs:
        sys.exit(r.stdout[-4000:] + r.stderr[-2000:])
    return errs


def main():
    out = read_props() if "--keep" in sys.argv else {}
    out.update(read_twins())
    while True:
        write_props(out)
        errs = build()
        print("out: %d, new errors in %d files" % (len(out), len(errs)), flush=True)
        if not errs:
            break
        out.update(errs)


if __name__ == "__main__":
    main()
