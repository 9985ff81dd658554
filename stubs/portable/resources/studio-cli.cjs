// Stand-in for the desktop app's CLI: prints each argument it received as a JSON string, one a line.
const received = process.argv.slice(2);
if (received.length === 0) {
    console.error("usage: karastudio <command> [arguments...]");
    process.exit(2);
}
for (const argument of received) {
    console.log(JSON.stringify(argument));
}
