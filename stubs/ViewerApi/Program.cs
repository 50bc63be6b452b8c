// Stand-in replacement of the app's backend (which cannot be had), serving the endpoints the client calls.
using ViewerApi;

ViewerApiServer.Build(args).Run();
