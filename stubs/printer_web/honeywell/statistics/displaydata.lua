<html><head><title>PM43 - Print Statistics</title></head>
<body><div id="page-inner"><div><div><div>
<table><tbody>
<tr><th>Printed labels</th><th>48,213</th></tr>
<tr><th>Printed length (m)</th><th>3,377</th></tr>
</tbody></table>
</div></div></div></div></body></html>
