"""Stand-in for Amazon SQS and S3: starts moto's own server, e.g. `moto_server.py -H 127.0.0.1 -p 5000`.

moto's server imports flask_cors, which is not installed here and which nothing here needs, so a
module under that name whose CORS leaves the app as it is is registered first."""
import sys
import types

flask_cors = types.ModuleType("flask_cors")
flask_cors.CORS = lambda app, *args, **kwargs: app
sys.modules["flask_cors"] = flask_cors

from moto.server import main

main(sys.argv[1:])
