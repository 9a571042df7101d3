The garden gate stands open.
A voice drifts over the wall. # alt
* [Go in]
-> path
== path ==
The path is overgrown.
-> END
