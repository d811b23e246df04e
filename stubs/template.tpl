<?php
// Stand-in for the maker's template.tpl, served by stubs/server.py from Settings' baseurl. phpread puts the
// link in ###FUCKHELL###; this asks the stand-in's media-info call about it through http_proxy and prints its JSON.
$proxy = getenv('http_proxy');
$context = stream_context_create($proxy ? array('http' => array('proxy' => str_replace('http://', 'tcp://', rtrim($proxy, '/')), 'request_fulluri' => true)) : array());
echo file_get_contents('http://mediagrab.example/info?link=' . urlencode('###FUCKHELL###'), false, $context), "\n";
