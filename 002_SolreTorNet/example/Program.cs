// Calls each of BNetDebug's three log methods once; each prints one prefixed line.
using SolreTor.Net;

BNetDebug.Log("hello from the example");
BNetDebug.LogWarning("a warning from the example");
BNetDebug.LogError("an error from the example");
