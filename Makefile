MCS = mcs -nologo
BIN = src/bin

all: $(BIN)/app.dll stubs/sqlserver.exe

$(BIN)/app.dll: src/*.cs stubs/AjaxControlToolkit.cs
	mkdir -p $(BIN) && $(MCS) -t:library -r:System.Web -out:$(BIN)/AjaxControlToolkit.dll stubs/AjaxControlToolkit.cs
	$(MCS) -t:library -r:System.Web -r:System.Data -r:System.Configuration -r:$(BIN)/AjaxControlToolkit.dll -out:$@ src/*.cs

stubs/sqlserver.exe: stubs/sqlserver.cs
	$(MCS) -r:Mono.Data.Sqlite -r:System.Data -out:$@ $<

run: all
	trap 'kill 0' EXIT; mono stubs/sqlserver.exe src/App_Data/schema.sql & \
	fastcgi-mono-server4 /applications=/:$(CURDIR)/src /socket=tcp:127.0.0.1:9000 & \
	nginx -p $(CURDIR)/ -c nginx.conf -g 'daemon off;'

test: all
	bash tests/site.sh
