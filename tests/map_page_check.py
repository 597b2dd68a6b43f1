#!/usr/bin/env python3
"""Opens the map page (002_TrigLevelling/index.html) in headless Chromium with a stand-in
cefCustomObject, sends setup calls as the Browser window does, clicks a point and checks that the
points are drawn, hidden layers stay hidden until drawn, setCenter centres on the GPS fix and the click reaches
cefCustomObject.clicked. Usage: python3 tests/map_page_check.py [screenshot.png]"""
import os, re, subprocess, sys, tempfile

page = open(os.path.join(os.path.dirname(__file__), "..", "002_TrigLevelling", "index.html")).read()
harness = """<script>
var clicks = [];
var cefCustomObject = { clicked: function (name, id) { clicks.push(name + '|' + id); } };
setupHSLayer('POINT(500000 6206079.588)','HS 1', '1', 1);
setupHSLayer('POINT(500100 6206179.588)','O\\'Hara', '2', 2);
setupGPSLayer('POINT(500000 6206079.588)','HS 1', '1');
setCenter(9.000000,56.000000);
var hiddenGps = document.querySelectorAll('#gps circle').length;
drawGPSLayer();
document.querySelectorAll('#hs circle')[1].dispatchEvent(new MouseEvent('click'));
var first = document.querySelector('#hs circle'), svg = document.getElementById('map');
document.body.setAttribute('data-result', [document.querySelectorAll('#hs circle').length,
    hiddenGps, document.querySelectorAll('#gps circle').length, clicks.join(','),
    Math.abs(first.getAttribute('cx') - svg.clientWidth / 2) < 0.5 && Math.abs(first.getAttribute('cy') - svg.clientHeight / 2) < 0.5].join(';'));
</script></body>"""
with tempfile.NamedTemporaryFile("w", suffix=".html", delete=False) as f:
    f.write(page.replace("</body>", harness))
chromium = ["chromium", "--headless", "--no-sandbox", "--disable-gpu", "--window-size=800,600"]
dom = subprocess.run(chromium + ["--dump-dom", "file://" + f.name], capture_output=True, text=True).stdout
if len(sys.argv) > 1:
    subprocess.run(chromium + ["--screenshot=" + os.path.abspath(sys.argv[1]), "file://" + f.name], capture_output=True)
os.unlink(f.name)
result = re.search(r'data-result="([^"]*)"', dom)
print("map page:", result.group(1) if result else "no result")
sys.exit(0 if result and result.group(1) == "2;0;1;O'Hara|2;true" else 1)
