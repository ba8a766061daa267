// Stand-in for the installed app's app\js\engine.js, which is not part of this project.
