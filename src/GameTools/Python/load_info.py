# Converts each sheet of the config workbook into Resources/GameConfigs/<Sheet>.json: a JSON array with one
# object per row, keyed by the sheet's first-row headers. Standard library only.
# Usage: python load_info.py GameConfigs.xlsx Resources/GameConfigs/
import json
import os
import re
import sys
import zipfile
import xml.etree.ElementTree as ET

NS = {"m": "http://schemas.openxmlformats.org/spreadsheetml/2006/main"}
REL = "{http://schemas.openxmlformats.org/officeDocument/2006/relationships}id"


def text(node):
    return "".join(t.text or "" for t in node.iter("{%s}t" % NS["m"]))


def column(ref):
    n = 0
    for ch in re.match(r"[A-Z]+", ref).group(0):
        n = n * 26 + ord(ch) - 64
    return n - 1


def number(v):
    f = float(v)
    return int(f) if f.is_integer() else f


def read_rows(book, part, shared):
    rows = []
    for row in ET.fromstring(book.read(part)).iterfind("m:sheetData/m:row", NS):
        cells = {}
        for c in row.iterfind("m:c", NS):
            t, v = c.get("t", "n"), c.find("m:v", NS)
            if t == "inlineStr":
                cells[column(c.get("r"))] = text(c)
            elif v is None:
                continue
            elif t == "s":
                cells[column(c.get("r"))] = shared[int(v.text)]
            elif t == "str":
                cells[column(c.get("r"))] = v.text
            elif t == "b":
                cells[column(c.get("r"))] = v.text == "1"
            else:
                cells[column(c.get("r"))] = number(v.text)
        if cells:
            rows.append(cells)
    return rows


def main(xlsx, out):
    book = zipfile.ZipFile(xlsx)
    names = book.namelist()
    shared = [text(si) for si in ET.fromstring(book.read("xl/sharedStrings.xml")).iterfind("m:si", NS)] if "xl/sharedStrings.xml" in names else []
    rels = {r.get("Id"): r.get("Target") for r in ET.fromstring(book.read("xl/_rels/workbook.xml.rels"))}
    os.makedirs(out, exist_ok=True)
    for sheet in ET.fromstring(book.read("xl/workbook.xml")).iterfind("m:sheets/m:sheet", NS):
        target = rels[sheet.get(REL)]
        part = target.lstrip("/") if target.startswith("/") else "xl/" + target
        rows = read_rows(book, part, shared)
        header = rows[0] if rows else {}
        table = [{header[i]: row[i] for i in sorted(row) if i in header} for row in rows[1:]]
        path = os.path.join(out, sheet.get("name") + ".json")
        with open(path, "w", encoding="utf-8", newline="\n") as f:
            f.write("[\n" + ",\n".join("  " + json.dumps(r, ensure_ascii=False) for r in table) + "\n]\n")
        print("wrote %s (%d rows)" % (path, len(table)))


if __name__ == "__main__":
    main(sys.argv[1], sys.argv[2])
