import { after, test } from "node:test";
import assert from "node:assert/strict";
import { execFileSync, spawnSync } from "node:child_process";
import { chmodSync, cpSync, mkdtempSync, rmSync } from "node:fs";
import { tmpdir } from "node:os";
import { join } from "node:path";

const root = mkdtempSync(join(tmpdir(), "karastudio-"));
const portable = join(root, "portable");
cpSync("stubs/portable", portable, { recursive: true });
execFileSync("dotnet", ["build", "src/desktop/portable", "-o", join(portable, "bin")], { stdio: "inherit" });
after(() => rmSync(root, { recursive: true, force: true }));

const launch = (folder, userArguments, environment = process.env) =>
    spawnSync(join(folder, "bin", "karastudio"), userArguments, { env: environment, encoding: "utf8" });

test("passes each argument unchanged to the CLI and returns its exit code", () => {
    const userArguments = ["two words", 'say "hi"', "C:\\songs\\", 'a\\"b', ""];
    const result = launch(portable, userArguments, { ...process.env, ELECTRON_NO_ATTACH_CONSOLE: "1" });
    assert.equal(result.stdout, userArguments.map((argument) => JSON.stringify(argument) + "\n").join(""));
    assert.equal(result.status, 0);
    assert.equal(launch(portable, []).status, 2);
});

test("reports an application it can't start or can't find and exits 1", () => {
    const broken = join(root, "broken");
    cpSync(portable, broken, { recursive: true });
    chmodSync(join(broken, "The Proper Volume Karaoke Studio.exe"), 0o644);
    let result = launch(broken, ["render"]);
    assert.match(result.stderr, /could not start/);
    assert.equal(result.status, 1);
    rmSync(join(broken, "resources", "studio-cli.cjs"));
    result = launch(broken, ["render"]);
    assert.match(result.stderr, /could not find the application/);
    assert.equal(result.status, 1);
});
