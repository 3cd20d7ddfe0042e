#!/usr/bin/env python3
"""Run helper for stubs/KioskServer: writes the kiosk's settings.json for a run against it.

It logs in as the kiosk user (Auth/loginKioskv2), takes the client record with its token and the
kiosk's readers (client/{id}/ReaderDevicesV2), points the server addresses at the stand-in, and
writes the settings in the encoding GlobalSetting.Encode uses (Base64, '+' as '&', '/' as '!', no
padding).

Usage: settings.py OUT [SERVER] [USER] [PASSWORD] [KEY=JSON ...]
  SERVER defaults to http://127.0.0.1:5080, USER/PASSWORD to kiosk/1234; KEY=JSON pairs, anywhere
  after OUT, set further settings, e.g. PasswordEntryActive=true.
"""
import base64, json, sys, urllib.request

out = sys.argv[1]
positional = [a for a in sys.argv[2:] if "=" not in a]
server = positional[0] if len(positional) > 0 else "http://127.0.0.1:5080"
user = positional[1] if len(positional) > 1 else "kiosk"
password = positional[2] if len(positional) > 2 else "1234"


def call(path, body=None, token=None):
    request = urllib.request.Request(server + "/api/" + path, data=None if body is None else json.dumps(body).encode(),
                                     headers={"Content-Type": "application/json", **({"Authorization": "Bearer " + token} if token else {})})
    answer = json.load(urllib.request.urlopen(request))
    if not answer["success"]:
        sys.exit(path + ": " + answer["message"])
    return answer["payload"]


client = call("Auth/loginKioskv2", {"username": user, "password": password, "clientType": "Kiosk"})
settings = {
    "EndPointUrl": server + "/api/",
    "SocketUrl": server,
    "SocketLocalKioskUrl": server + "/kiosk",
    "Client": client,
    "SchoolCode": client["SchoolCode"],
    "Devices": call("client/%d/ReaderDevicesV2" % client["Id"], token=client["Token"]),
}
for pair in (a for a in sys.argv[2:] if "=" in a):
    key, value = pair.split("=", 1)
    settings[key] = json.loads(value)
text = base64.b64encode(json.dumps(settings).encode()).decode().rstrip("=").replace("+", "&").replace("/", "!")
with open(out, "w") as f:
    f.write(text)
