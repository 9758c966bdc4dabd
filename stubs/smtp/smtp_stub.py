#!/usr/bin/python3
# Stand-in for the SMTP server of the order e-mail (cKarfa.sendaPontunPost), for tests on this machine.
# 127.0.0.1:2525, STARTTLS required, then AUTH LOGIN/PLAIN as geymir/geymir; each message is kept as
# /tmp/geymir-smtp/<UTC time to the µs>.eml (names sort by arrival). Started by stubs/smtp/start.sh.
import os, signal, ssl, logging
from datetime import datetime, timezone
from aiosmtpd.controller import Controller
from aiosmtpd.smtp import SMTP, AuthResult

OUT = "/tmp/geymir-smtp"

class Keep:
    async def handle_DATA(self, server, session, envelope):
        name = os.path.join(OUT, datetime.now(timezone.utc).strftime("%Y%m%dT%H%M%S.%f.eml"))
        with open(name + ".tmp", "wb") as f:
            f.write(envelope.original_content)
        os.replace(name + ".tmp", name)  # whole file appears at once
        return "250 OK kept as " + name

class CaseFreeAuth(SMTP):  # .NET sends "AUTH login ..."; aiosmtpd 1.4 only knows "LOGIN"
    async def smtp_AUTH(self, arg):
        m, _, rest = (arg or "").partition(" ")
        return await super().smtp_AUTH((m.upper() + " " + rest).strip())

class Server(Controller):
    def factory(self):
        return CaseFreeAuth(self.handler, **self.SMTP_kwargs)

def check(server, session, envelope, mechanism, auth_data):
    ok = auth_data.login == b"geymir" and auth_data.password == b"geymir"
    return AuthResult(success=ok, handled=False, auth_data=auth_data)  # handled=False: aiosmtpd answers 235/535

logging.getLogger("mail.log").setLevel(logging.ERROR)  # aiosmtpd 1.4 warns on each login about its own Session.login_data
os.makedirs(OUT, exist_ok=True)
tls = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
tls.load_cert_chain("/etc/geymir-smtp/cert.pem", "/etc/geymir-smtp/key.pem")
Server(Keep(), hostname="127.0.0.1", port=2525, server_hostname="localhost", tls_context=tls,
       require_starttls=True, auth_required=True, authenticator=check).start()
signal.sigwait({signal.SIGINT, signal.SIGTERM})
