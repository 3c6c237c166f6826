#!/usr/bin/env python3
"""Writes the client's binary config tables (data/Raw/<Class>.bytes) from the readable
sources in data/Raw/tables/<Class>.json.

A table file is its records one after another, each in the layout that the record
class's Load(BinaryReader) reads (src/.../BASE/table_csharp.cs and
src/ALROTIX/.../table_extend.cs): little-endian integers, and strings as a u16 byte
length followed by UTF-8 bytes.

A source file is a JSON list of records; a field left out is 0 (numbers) or "" (strings).
A record with "_range": [first, last] stands for one record per n in first..last: its
"_key" field is set to n and "{n}" in its strings is replaced by n.

Usage: python3 data/Raw/make_tables.py   (rewrites every table that has a source)
"""
import json
import os
import struct
import sys

# Field layouts, in the order Load reads them. "str*N" / "u8*N" are N fields of that kind,
# given in the source as a list.
SPECS = {
    "ClientYuyanBao": [("id", "u32"), ("desc", "str"), ("en_desc", "str")],
    "ObjectBase": [("id", "u32"), ("name", "str"), ("maxnum", "u32"), ("type", "u8"),
                   ("bagtype", "u8"), ("tradetype", "u8"), ("usetype", "u8"), ("chartype", "u8"),
                   ("minlevel", "u8"), ("sellprice", "u32"), ("currencytype", "u8"),
                   ("intervalid", "u32"), ("intervaltime", "u32"), ("maxhp", "u32"),
                   ("maxmp", "u32"), ("maxmatk", "u32"), ("equiptype", "u8"), ("raresign", "u8"),
                   ("atksound", "u32"), ("tracknpc", "u32"), ("desc", "str"),
                   ("en_name", "str"), ("en_desc", "str")],
    "NpcBase": [("id", "u32"), ("name", "str"), ("type", "u32"), ("level", "u32"),
                ("moveinterval", "u16"), ("atkinterval", "u16"), ("ignoresign", "u16"),
                ("movetype", "u8"), ("petai", "u8"), ("dialog", "str"), ("en_dialog", "str"),
                ("voice", "str"), ("idlevoice", "u16"), ("createvoice", "u16"),
                ("deathvoice", "u16"), ("enragevoice", "u16"), ("unenragevoice", "u16"),
                ("fightvoice", "u16"), ("injurevoice", "u16"), ("en_name", "str")],
    "SkillBase": [("id", "u16"), ("name", "str"), ("level", "u8"), ("serialtype", "u8"),
                  ("intervaltime", "u32"), ("initialcd", "u32"), ("status", "str"),
                  ("dis", "u32"), ("atkcount", "u16"), ("desc", "str"), ("target", "u32"),
                  ("type", "u16"), ("casttype", "u16"), ("source", "u16"), ("castflow", "u16"),
                  ("lasttime", "u32"), ("intervalhit", "u32"), ("castflag", "u8"),
                  ("attackcircle", "u32"), ("bytype", "u8"), ("autocast", "u8"),
                  ("effecttype", "u8"), ("targetpostype", "u8"), ("costtime_ms", "u16"),
                  ("lasttime_ms", "u16"), ("usecondition", "u8"), ("levelup", "str"),
                  ("uplevel", "u8"), ("usesound", "u16"), ("flysound", "u16"),
                  ("hitsound", "u16"), ("usevoice", "u16"), ("en_name", "str"),
                  ("en_desc", "str")],
    "BuffBase": [("id", "u16"), ("name", "str"), ("addsound", "u16"), ("staysound", "u16"),
                 ("special", "u8"), ("calctime", "u8"), ("desc", "str"), ("en_name", "str"),
                 ("en_desc", "str")],
    "DragonSpirit": [("id", "u8"), ("name", "str"), ("level", "u8"), ("desc", "str"),
                     ("upnum", "u16"), ("en_name", "str"), ("en_desc", "str")],
    "DragonTotem": [("id", "u8"), ("name", "str"), ("starlv", "u8"), ("desc", "str"),
                    ("addlevel", "u8"), ("need", "u16*2"), ("en_name", "str"), ("en_desc", "str")],
    "SkillUp": [("id", "u8"), ("level", "u8"), ("money", "u32"), ("objects", "str")],
    "SkillMental": [("id", "u8"), ("level", "u8"), ("money", "u32"), ("exp", "u32"),
                    ("type", "u8"), ("value", "u16")],
    "SkillMentalMoba": [("id", "u8"), ("skillclass", "u8"), ("level", "u8"), ("name", "str"),
                        ("en_name", "str"), ("money", "u32"),
                        ("fv1", "u8"), ("fvalue1", "u16"), ("fv2", "u8"), ("fvalue2", "u16"),
                        ("fv3", "u8"), ("fvalue3", "u16"),
                        ("need1", "u8"), ("needlevel1", "u8"), ("need2", "u8"),
                        ("needlevel2", "u8"), ("need3", "u8"), ("needlevel3", "u8"),
                        ("desc", "str"), ("en_desc", "str")],
    "Voice": [("id", "u32"), ("path", "str"), ("content", "str"), ("en_content", "str")],
    "Story": [("id", "u32"), ("type", "u8"), ("menpai", "u8"), ("content", "str"),
              ("name", "str"), ("text", "str"), ("en_content", "str"), ("en_name", "str")],
    "Help": [("id", "u16"), ("plat", "u8"), ("title", "str"), ("content", "str"),
             ("en_title", "str"), ("en_content", "str")],
    "AchievementTable": [("id", "u16"), ("level", "u8"), ("type", "u8"), ("name", "str"),
                         ("desc", "str"), ("point", "u8"), ("flag", "u8"), ("en_name", "str"),
                         ("en_desc", "str")],
    "TitleTable": [("id", "u16"), ("level", "u8"), ("name", "str"), ("desc", "str"),
                   ("en_name", "str"), ("en_desc", "str")],
    "NavgationTable": [("id", "u16"), ("name", "str"), ("level", "u8"), ("content", "str"),
                       ("en_name", "str")],
    "LevelTable": [("level", "u8"), ("vitality", "u16"), ("shenshi", "u32"),
                   ("qipo", "u32"), ("shenjing", "str"), ("en_shenjing", "str")],
    "CardBase": [("id", "u8"), ("name", "str"), ("skills", "str*12"), ("extra", "str"),
                 ("states", "str*11"), ("en_name", "str"), ("en_extra", "str"),
                 ("en_states", "str*11")],
    "CardHero": [("id", "u8"), ("name", "str"), ("gender", "u8"), ("injure", "u16"),
                 ("death", "u16"), ("en_name", "str")],
    "ClientMakeObj": [("id", "u32"), ("attrs", "str*31")],
    "MakeEquip": [("id", "u32"), ("mats", "str"), ("moneytype", "u32"), ("money", "u32")],
    "Mix": [("id", "u32"), ("mats", "str"), ("moneytype", "u32"), ("money", "u32"),
            ("type", "u16")],
    "Award": [("id", "u16"), ("type", "u8"), ("items", "str"), ("goal", "u32"),
              ("name", "str"), ("en_name", "str")],
    "PetTable": [("id", "u16"), ("minhp", "u8"), ("maxhp", "u8"), ("minatk", "u8"),
                 ("maxatk", "u8"), ("mindef", "u8"), ("maxdef", "u8"), ("minspd", "u8"),
                 ("maxspd", "u8"), ("atkdis", "u8"), ("atktype", "u8")],
    "HorseTable": [("id", "u16"), ("speed", "u8"), ("maxspeed", "u8"), ("name", "str"),
                   ("function", "u8"), ("desc", "str"), ("getdesc", "str"), ("en_name", "str"),
                   ("en_desc", "str"), ("en_getdesc", "str")],
    "Question": [("id", "u16"), ("desc", "str"), ("choices", "str*4"), ("answer", "u8"),
                 ("sound", "str"), ("en_desc", "str"), ("en_choices", "str*4")],
    "Riddle": [("id", "u8"), ("desc", "str"), ("en_desc", "str")],
    "SummerCheckIn": [("id", "u8"), ("reward", "str"), ("type", "u8")],
    "TeamTypeInfo": [("id", "u16"), ("name", "str"), ("level", "u8"), ("activity", "u8"),
                     ("opentime", "str"), ("diff", "str"), ("en_name", "str")],
    "ShenQi": [("id", "u8"), ("level", "u8"), ("name", "str"), ("make", "str"), ("tip", "str"),
               ("skill", "str"), ("unlock", "str"), ("en_name", "str"), ("en_make", "str"),
               ("en_tip", "str"), ("en_skill", "str"), ("en_unlock", "str")],
    "NoticeBase": [("id", "u16"), ("cost", "u16"), ("award", "u16"), ("time", "u16")],
    "ExchBase": [("id", "u16"), ("obj", "u32"), ("objnum", "u16"), ("items", "str"),
                 ("num", "u16")],
    "CpQuestion": [("id", "u8"), ("desc", "str"), ("choices", "str*3"), ("en_desc", "str"),
                   ("en_choices", "str*3")],
    "CopyBase": [("id", "u16"), ("name", "str"), ("time", "str"), ("desc", "str*6"),
                 ("en_name", "str"), ("en_time", "str"), ("en_desc", "str*6")],
    "HomeBuild": [("id", "u8"), ("name", "str"), ("en_name", "str"), ("length", "u8"),
                  ("width", "u8"), ("maxnum", "u8")],
    "KillCardTypeBase": [("id", "u8"), ("name", "str"), ("type", "u8"), ("subtype", "u8"),
                         ("atkrange", "u8"), ("desc", "str"), ("en_name", "str"),
                         ("en_desc", "str"), ("objectname", "str")],
    "KillCardBase": [("id", "u16"), ("color", "u8"), ("number", "u8"), ("type", "u8")],
    "KillHeroBase": [("id", "u16"), ("name", "str"), ("gender", "u8"), ("hp", "u8"),
                     ("skills", "str"), ("xianmoney", "u16"), ("lingmoney", "u16"),
                     ("en_name", "str")],
    "KillSkillBase": [("id", "u16"), ("name", "str"), ("desc", "str"), ("objectname", "str"),
                      ("frequency", "u8"), ("en_name", "str"), ("en_desc", "str")],
}

INT_FORMATS = {"u8": "<B", "u16": "<H", "u32": "<I"}


def write_value(out, kind, value):
    if kind == "str":
        data = str(value).encode("utf-8")
        out += struct.pack("<H", len(data)) + data
    else:
        out += struct.pack(INT_FORMATS[kind], int(value))


def write_record(out, spec, record, table):
    unknown = set(record) - {name for name, _ in spec}
    if unknown:
        sys.exit("%s: unknown fields %s in %s" % (table, sorted(unknown), record))
    for name, kind in spec:
        if "*" in kind:
            kind, count = kind.split("*")
            values = list(record.get(name, []))
            values += [0 if kind != "str" else ""] * (int(count) - len(values))
            if len(values) != int(count):
                sys.exit("%s: field %s takes %s values" % (table, name, count))
            for value in values:
                write_value(out, kind, value)
        else:
            write_value(out, kind, record.get(name, "" if kind == "str" else 0))


def expand(record):
    if "_range" not in record:
        return [record]
    first, last = record["_range"]
    key = record["_key"]
    records = []
    for n in range(first, last + 1):
        one = {}
        for name, value in record.items():
            if name.startswith("_"):
                continue
            one[name] = value.replace("{n}", str(n)) if isinstance(value, str) else value
        one[key] = n
        records.append(one)
    return records


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    source_dir = os.path.join(here, "tables")
    for file_name in sorted(os.listdir(source_dir)):
        if not file_name.endswith(".json"):
            continue
        table = file_name[:-len(".json")]
        if table not in SPECS:
            sys.exit("no layout for table " + table)
        with open(os.path.join(source_dir, file_name), encoding="utf-8") as f:
            records = json.load(f)
        out = bytearray()
        count = 0
        for record in records:
            for one in expand(record):
                write_record(out, SPECS[table], one, table)
                count += 1
        with open(os.path.join(here, table + ".bytes"), "wb") as f:
            f.write(out)
        print("%s.bytes: %d records" % (table, count))


if __name__ == "__main__":
    main()
