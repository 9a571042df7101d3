are you still up?
i found the old garden keys. # alt
* [Go on]
i will go there tomorrow.
-> END
