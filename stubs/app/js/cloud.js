// Stand-in for the installed app's app\js\cloud.js, which is not part of this project.
