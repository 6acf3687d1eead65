<html><head><title>PM43 - System Information</title></head>
<body><div id="printer_name" class="printer_name">PM43:PM43-17250042</div>
<table><tr><th>Firmware</th><td>10.11.013309</td></tr></table></body></html>
