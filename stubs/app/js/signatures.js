// Stand-in for the installed app's app\js\signatures.js, which is not part of this project.
