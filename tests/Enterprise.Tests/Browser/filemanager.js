// Drives the file manager page (NBFileManagerPage.aspx) in headless Chromium as a user does: signed in through /login/,
// through the page's own links and its script. Steps (arguments) run in order; each prints what it saw.
//   node filemanager.js <folder under the root> <step>...
// Settings: SITE_URL, FM_USER, FM_PASSWORD, CHROMIUM (default /usr/bin/chromium).
const { chromium } = require('playwright-core');
const site = process.env.SITE_URL || 'http://127.0.0.1:8080';

// Runs a user action and waits for the partial postback (the command) that it sends.
async function command(page, action) {
    await page.evaluate(() => {
        window.commandDone = false;
        var prm = Sys.WebForms.PageRequestManager.getInstance();
        var done = function () { window.commandDone = true; prm.remove_endRequest(done); };
        prm.add_endRequest(done);
    });
    await action();
    await page.waitForFunction(() => window.commandDone, null, { timeout: 30000 });
}

// The image in the editor once it is shown, with the size boxes that the edits use.
async function shown(page) {
    await page.waitForFunction(() => {
        var img = document.getElementById('imgContentImage');
        return img && img.complete && img.naturalWidth > 0 && document.getElementById('tbxWidth').value == img.naturalWidth
            && document.getElementById('tbxHeight').value == img.naturalHeight;
    }, null, { timeout: 30000 });
    return page.evaluate(() => document.getElementById('tbxWidth').value + 'x' + document.getElementById('tbxHeight').value);
}

const link = (page, text) => page.click('a:visible:text-is("' + text + '")');

const steps = {
    folder: (page, name) => command(page, () => page.dblclick('#listFiles .folder:has-text("' + name + '")')),
    // A single click on a folder (showFolderProperties) selects it.
    select: (page, name) => page.click('#listFiles .folder:has-text("' + name + '")'),
    tick: (page, name) => page.check('#listFiles input[name=file][value$="/' + name + '"]'),
    open: async (page, name) => {
        await command(page, () => page.click('#listFiles [title^="' + name + ' ["]'));
        if (await page.$('#imgContentImage')) console.log('shown ' + await shown(page));
    },
    rename: async (page, name) => {
        page.once('dialog', dialog => dialog.accept(name));
        await command(page, () => link(page, 'Rename'));
    },
    link: (page, text) => command(page, () => link(page, text)),
    button: (page, kind) => command(page, () => page.click('.' + kind + ' a')),
    edited: async (page, kind) => {
        await command(page, () => page.click('.' + kind + ' a'));
        console.log('shown ' + await shown(page));
    },
    // Marks the area x,y,w,h (pixels of the image) and crops it.
    crop: async (page, area) => {
        const [x, y, w, h] = area.split(',').map(Number);
        await link(page, 'Mark area');
        const box = await page.locator('#imgContentImage').boundingBox();
        const scale = box.width / await page.evaluate(() => document.getElementById('imgContentImage').naturalWidth);
        // Mouse events have whole client pixels.
        await page.mouse.move(Math.round(box.x + x * scale), Math.round(box.y + y * scale));
        await page.mouse.down();
        await page.mouse.move(Math.round(box.x + (x + w) * scale), Math.round(box.y + (y + h) * scale), { steps: 4 });
        await page.mouse.up();
        await command(page, () => link(page, 'Crop'));
        console.log('shown ' + await shown(page));
    },
    // "Save" of the editor, then the dialog's choice: overwrite or new (under the proposed name).
    save: async (page, choice) => {
        await command(page, () => page.click('.btnSave a'));
        console.log('proposed ' + await page.inputValue('#tbxSaveAsName'));
        await command(page, () => link(page, choice == 'overwrite' ? 'Overwrite' : 'Save as new'));
    },
    search: async (page, text) => {
        await command(page, () => link(page, 'Search'));
        await page.fill('#findString', text);
        await command(page, () => page.press('#findString', 'Enter'));
    },
    replace: (page) => command(page, () => page.click('#replaceButtons a:text-is("Replace")')),
    upload: async (page, file) => {
        await command(page, () => link(page, 'Upload'));
        const frame = page.frameLocator('#ifrUpload');
        await frame.locator('input[type=file]').setInputFiles(file);
        await command(page, () => frame.locator('input[type=submit]').click());
        console.log('shown ' + await shown(page));
        await command(page, () => page.click('.btnSave a'));
    },
    tab: (page, text) => page.click('.propTab:has-text("' + text + '")'),
    visible: async (page, id) => console.log(id + ' visible: ' + await page.isVisible('#' + id)),
    print: async (page, id) => console.log(id + ': ' + (await page.textContent('#' + id)).replace(/\s+/g, ' ').trim()),
};

(async () => {
    const browser = await chromium.launch({
        executablePath: process.env.CHROMIUM || '/usr/bin/chromium',
        args: ['--no-sandbox', '--disable-gpu', '--disable-quic', '--no-first-run', '--disable-background-networking',
            '--disable-component-update', '--disable-sync']
    });
    try {
        const context = await browser.newContext({ httpCredentials: { username: process.env.FM_USER, password: process.env.FM_PASSWORD } });
        const page = await context.newPage();
        page.on('pageerror', e => { console.log('script error: ' + e.message); process.exitCode = 3; });
        await page.goto(site + '/login/');
        await page.goto(site + '/NBFileManagerPage.aspx?parent=fm');
        await steps.folder(page, process.argv[2]);
        for (const step of process.argv.slice(3)) {
            const at = step.indexOf(':');
            console.log('step ' + step);
            await steps[at < 0 ? step : step.substring(0, at)](page, at < 0 ? '' : step.substring(at + 1));
        }
    } finally {
        await browser.close();
    }
})().catch(e => { console.log('failed: ' + e.message); process.exit(2); });
