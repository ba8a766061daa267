// Stand-in for the installed app's app\js\app.js, which is not part of this project.
